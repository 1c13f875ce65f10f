/*
 * Builds the game's scene in code. When the class loads, it makes the seven piece prefabs from
 * text shapes and registers preview copies as resources. Cargar registers Construir as build index
 * 0 and loads it. Construir creates the objects and components and fills their serialized fields
 * by name through Añadir. The static fields keep the latest objects, so the host and the tests can
 * reach them after each rebuild.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

// What the Unity editor would hold: the scene at build index 0, the seven piece prefabs and the preview resources.
public static class Escena
{
    // Each piece: its figure, its rows of blocks from the top ('#' a block), and the point it turns about.
    static readonly (string figura, string forma, float x, float y)[] Formas =
    {
        ("T", " # ,###", 1, -1), ("I", "####", 1.5f, -0.5f), ("O", "##,##", 0.5f, -0.5f), ("J", "#  ,###", 1, -1),
        ("L", "  #,###", 1, -1), ("S", " ##,## ", 1, -1), ("Z", "## , ##", 1, -1),
    };

    /// <summary>
    /// Static initializers run in textual order, so Formas is already filled here. Each prefab is
    /// out of the scene and carries its letter and turning point; the I's blocks at x 0 to 3 on row
    /// 0 turn about (1.5, -0.5), between cells.
    /// </summary>
    public static readonly GameObject[] Piezas = Formas.Select(f => Añadir<LogicaTetrominos>(Figura(f.figura, f.forma),
        "Figura", f.figura, "puntoRotacion", new Vector3(f.x, f.y, 0)).gameObject).ToArray();

    public static GameObject MenuPausa, Fade;
    public static TextMeshProUGUI ScoreT, LineasT, NivelT;
    public static GenerarTetratominos Generador;

    /// <summary>
    /// Runs after the field initializers. Each preview is named like Tetromino T 1 and stored under
    /// that name, where Resources.Load finds it.
    /// </summary>
    static Escena()
    {
        foreach (var f in Formas)
        {
            var vista = Figura("Tetromino " + f.figura + " 1", f.forma);
            Resources.assets[vista.name] = vista;
        }
    }

    /// <summary>
    /// LoadScene only marks index 0, so Construir runs at the end of this Frame(0), after every
    /// older scene object is killed; the new objects' Awake and Start wait for the next frame.
    /// </summary>
    public static void Cargar()
    {
        Player.scenes[0] = Construir;
        SceneManager.LoadScene(0);
        Player.Frame(0);
    }

    static void Construir()
    {
        Fade = new GameObject("Fade");
        var transicion = new GameObject("Transición");
        Añadir<Transición>(transicion, "Animator", transicion.AddComponent<Animator>(), "Fade", Fade, "TiempoEsperar", 1f);
        MenuPausa = new GameObject("MenuPausa");
        MenuPausa.SetActive(false);
        Añadir<Menus>(new GameObject("Menus"), "MenuPausa", MenuPausa);
        ScoreT = new GameObject("ScoreT").AddComponent<TextMeshProUGUI>();
        LineasT = new GameObject("LineasT").AddComponent<TextMeshProUGUI>();
        NivelT = new GameObject("NivelT").AddComponent<TextMeshProUGUI>();
        var vista = new GameObject("SpawnPiezas").transform;
        vista.position = new Vector3(12, 14, 0);
        // The one transform repeated seven times puts every preview spot at (12, 14).
        Añadir<UI>(new GameObject("UI"), "SpawnPiezas", Enumerable.Repeat(vista, 7).ToArray(),
            "ScoreT", ScoreT, "LineasT", LineasT, "NivelT", NivelT);
        var generador = new GameObject("GenerarTetratominos");
        generador.transform.position = new Vector3(3, LogicaTetrominos.alto - 1, 0);
        Generador = Añadir<GenerarTetratominos>(generador, "tetratominos", Piezas);
        Añadir<Fps>(new GameObject("Fps"), "CantidadFps", 60);
    }

    // The places of the blocks in the scene, the well's and the preview's.
    public static IEnumerable<(int x, int y)> Bloques() => Player.scene.Where(g => g.name == "Bloque")
        .Select(g => (Mathf.RoundToInt(g.transform.position.x), Mathf.RoundToInt(g.transform.position.y)));

    static GameObject Figura(string nombre, string forma)
    {
        var pieza = new GameObject(nombre);
        var filas = forma.Split(',');
        for (int fila = 0; fila < filas.Length; fila++)
            for (int columna = 0; columna < filas[fila].Length; columna++)
                if (filas[fila][columna] == '#')
                {
                    var bloque = new GameObject("Bloque").transform;
                    bloque.parent = pieza.transform;
                    // Rows run downward, so row r and column c give (c, -r); Z's "## , ##" gives
                    // (0,0), (1,0), (1,-1), (2,-1).
                    bloque.localPosition = new Vector3(columna, -fila, 0);
                }
        return Player.Asset(pieza);
    }

    // Adds the component and sets its serialized fields by name, as Unity's serializer does.
    static T Añadir<T>(GameObject objeto, params object[] campos) where T : Component, new()
    {
        var componente = objeto.AddComponent<T>();
        // Arguments come as name, value pairs; a name with no such field makes GetField return
        // null and the call throw.
        for (int i = 0; i < campos.Length; i += 2)
            typeof(T).GetField((string)campos[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .SetValue(componente, campos[i + 1]);
        return componente;
    }
}
