using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine;

// The host's part: loads the scene, then runs a frame every 1 / Application.targetFrameRate seconds
// with the keys read from the terminal and draws the screen after it, until Application.Quit().
Escena.Cargar();
var pantalla = Console.Out;
// The real output is kept in pantalla first, so the screen still reaches the terminal.
Console.SetOut(TextWriter.Null); // Debug.Log lines stay out of the screen
Console.CursorVisible = false;
var teclas = new KeyCode[0];
var reloj = Stopwatch.StartNew();
while (Player.Frame((float)reloj.Elapsed.TotalSeconds, teclas))
{
    reloj.Restart();
    pantalla.Write(Dibujo());
    // targetFrameRate is -1 until set, and 1000 / -1 = -1000, so the wait is 1 ms; at 60 it is 16
    // ms.
    Thread.Sleep(Math.Max(1, 1000 / Application.targetFrameRate));
    teclas = Teclas();
}
Console.CursorVisible = true;

// A key read since the last frame is held in the next one; 1, 2 and 3 press the pause menu's buttons.
KeyCode[] Teclas()
{
    var leidas = new List<KeyCode>();
    while (Console.KeyAvailable)
    {
        var tecla = Console.ReadKey(true);
        // Only ConsoleKey names that match a KeyCode, such as A, Escape or UpArrow, parse; the
        // digits come as D1 to D3 and fall through.
        if (Enum.TryParse(tecla.Key.ToString(), out KeyCode codigo)) leidas.Add(codigo);
        else if (Escena.MenuPausa.activeSelf && tecla.KeyChar is >= '1' and <= '3')
            new Action[] { Menus.Instance.Reanudar, Menus.Instance.Restart, Menus.Instance.Salir }[tecla.KeyChar - '1']();
    }
    return leidas.ToArray();
}

string Dibujo()
{
    var bloques = Escena.Bloques().ToHashSet();
    var texto = new StringBuilder("\x1b[H");
    for (int y = LogicaTetrominos.alto - 1; y >= 0; y--)
    {
        texto.Append('|');
        for (int x = 0; x < LogicaTetrominos.ancho + 6; x++)
            texto.Append(bloques.Contains((x, y)) ? '#' : x == LogicaTetrominos.ancho ? '|' : ' ');
        texto.Append("\x1b[K\n");
    }
    texto.Append($"+----------+\x1b[K\nScore {Escena.ScoreT.text}  Lineas {Escena.LineasT.text}  Nivel {Escena.NivelT.text}\x1b[K\n");
    if (Escena.MenuPausa.activeSelf) texto.Append("PAUSA  1 Reanudar  2 Reiniciar  3 Salir\x1b[K\n");
    if (Escena.Fade.activeSelf) texto.Append("(fundido)\x1b[K\n");
    return texto.Append("\x1b[J").ToString();
}
