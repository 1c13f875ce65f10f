/*
 * Drives the game through the Player loop with xUnit. The constructor rebuilds scene 0, then each
 * test calls Frame with chosen time steps and held keys and checks block cells, the score texts,
 * the pause menu, the fade and the time scale. Con narrows the generator to one prefab, Pieza
 * finds the falling piece, Mover taps a key and Bajar soft-drops. The engine classes keep static
 * state, so tests run one at a time.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in is global state: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class Juego
{
    /// <summary>
    /// Indexes into Escena.Piezas, whose shapes run T, I, O, J, L, S, Z.
    /// </summary>
    const int I = 1, O = 2;

    public Juego()
    {
        // Pausing sets it to 0, and a test may end paused.
        Time.timeScale = 1;
        // Cargar's Frame(0) builds the scene, but its scripts first run on the test's next frame,
        // which is why tests open with Frame(0).
        Escena.Cargar();
        LogicaTetrominos.generarTetratominos = true;
    }

    static bool Frame(float dt, params KeyCode[] teclas) => Player.Frame(dt, teclas);

    static void Con(int pieza) => Escena.Generador.tetratominos = new[] { Escena.Piezas[pieza] };

    /// <summary>
    /// Objects are appended to Player.scene, so the last enabled LogicaTetrominos is the newest;
    /// prefabs are not in the scene.
    /// </summary>
    static LogicaTetrominos Pieza() =>
        Player.scene.Select(g => g.GetComponent<LogicaTetrominos>()).Last(l => l != null && l.enabled);

    /// <summary>
    /// Rounded cells sorted by x then y; an O after its first fall gives (3,15), (3,16), (4,15),
    /// (4,16).
    /// </summary>
    static (int x, int y)[] Bloques(Component pieza) => pieza.transform.Cast<Transform>()
        .Select(b => (Mathf.RoundToInt(b.position.x), Mathf.RoundToInt(b.position.y))).OrderBy(b => b).ToArray();

    static (int x, int y)[] Fila(int y, params int[] xs) => xs.Select(x => (x, y)).OrderBy(b => b).ToArray();

    static void Mover(KeyCode tecla, int veces)
    {
        // GetKeyDown needs the key up in the frame before, so each move is a pressed frame then a
        // released one, each too short for a timed fall.
        for (int i = 0; i < veces; i++)
        {
            Frame(0.001f, tecla);
            Frame(0.001f);
        }
    }

    // Soft drop until the piece's lowest block is at y, or until it lands.
    static void Bajar(int y = -1)
    {
        var pieza = Pieza();
        // Stops on a new piece, on the lowest block reaching y, or after 40 frames (2 s); the
        // default -1 is never reached, so it runs to the landing.
        for (int i = 0; i < 40 && Pieza() == pieza && Bloques(pieza).Min(b => b.y) > y; i++) Frame(0.05f, KeyCode.S);
    }

    // After the fade the scene is loaded again, with a fresh board.
    static void CargadaDeNuevo(Menus antes)
    {
        // The 1.1 s frame passes the fade's time; the rebuilt scene's scripts first run in the
        // frame after it is built, hence the second frame.
        Frame(1.1f);
        Frame(0.001f);
        Assert.True(antes == null);
        Assert.Equal("0", Escena.ScoreT.text);
        Assert.DoesNotContain(Escena.Bloques(), b => b.y < 2);
    }

    [Fact]
    public void ElFundidoSeOcultaYLosFpsSeFijan()
    {
        Application.targetFrameRate = -1;
        Frame(0);
        Assert.Equal(60, Application.targetFrameRate);
        Frame(0.9f);
        Assert.True(Escena.Fade.activeSelf);
        Frame(0.2f);
        Assert.False(Escena.Fade.activeSelf);
    }

    [Fact]
    public void CaeLaPiezaAnunciada()
    {
        Frame(0);
        Assert.Equal(LogicaTetrominos.alto - 1, Bloques(Pieza()).Max(b => b.y));
        var anunciada = GenerarTetratominos.Instance.CalcularPieza();
        Bajar();
        Assert.Equal(anunciada, Pieza().gameObject.name);
        Assert.Equal(LogicaTetrominos.alto - 1, Bloques(Pieza()).Max(b => b.y));
    }

    [Fact]
    public void LaVistaPreviaCambiaAlCaer()
    {
        Frame(0);
        var vista = Player.scene.Single(g => g.name.StartsWith("Tetromino "));
        Assert.Equal($"Tetromino {GenerarTetratominos.Instance.CalcularPieza()} 1", vista.name);
        Assert.Equal(12, Mathf.RoundToInt(vista.transform.position.x));
        Bajar();
        Frame(0.001f);
        Assert.True(vista == null);
        Assert.Equal($"Tetromino {GenerarTetratominos.Instance.CalcularPieza()} 1", Player.scene.Single(g => g.name.StartsWith("Tetromino ")).name);
    }

    [Fact]
    public void SeMueveHastaLasParedes()
    {
        Con(O);
        Frame(0);
        // The O spawns in columns 3 and 4; five LeftArrow taps from column 3 stop at the wall at
        // 0, and twelve D taps stop at ancho - 1.
        Mover(KeyCode.A, 1);
        Assert.Equal(2, Bloques(Pieza()).Min(b => b.x));
        Mover(KeyCode.RightArrow, 1);
        Assert.Equal(3, Bloques(Pieza()).Min(b => b.x));
        Mover(KeyCode.LeftArrow, 5);
        Assert.Equal(0, Bloques(Pieza()).Min(b => b.x));
        Mover(KeyCode.D, 12);
        Assert.Equal(LogicaTetrominos.ancho - 1, Bloques(Pieza()).Max(b => b.x));
    }

    [Fact]
    public void GiraSinSalirDelPozo()
    {
        Con(I);
        Frame(0);
        Frame(1, KeyCode.W);
        Assert.Equal(Fila(16, 3, 4, 5, 6), Bloques(Pieza()));
        Mover(KeyCode.UpArrow, 1);
        Assert.Equal(new[] { (5, 14), (5, 15), (5, 16), (5, 17) }, Bloques(Pieza()));
    }

    [Fact]
    public void CaePorTiempoYMasRapidoAlBajar()
    {
        Con(O);
        Frame(0);
        Frame(1);
        var pieza = Pieza();
        Assert.Equal(new[] { (3, 15), (3, 16), (4, 15), (4, 16) }, Bloques(pieza));
        // At level 0 the O falls a row per second: 0.5 s moves nothing, the next 0.5 s one row.
        Frame(0.5f);
        Assert.Equal(15, Bloques(pieza).Min(b => b.y));
        Frame(0.5f);
        Assert.Equal(14, Bloques(pieza).Min(b => b.y));
        Frame(0.05f, KeyCode.DownArrow);
        Assert.Equal(13, Bloques(pieza).Min(b => b.y));
        Bajar();
        Bajar();
        Assert.Equal(new[] { (3, 0), (3, 1), (4, 0), (4, 1) }, Bloques(pieza));
        Assert.Equal(4, Escena.Bloques().Count(b => b.y is 2 or 3));
    }

    [Fact]
    public void PuntosPorFigura()
    {
        Con(O);
        Frame(0);
        Bajar();
        Frame(0.001f);
        Assert.Equal("5", Escena.ScoreT.text);
        Assert.Equal("0", Escena.LineasT.text);
    }

    [Fact]
    public void LaLineaLlenaSeBorraYBajaLoDeArriba()
    {
        Con(I);
        Frame(0);
        Mover(KeyCode.A, 3);
        Bajar();
        Mover(KeyCode.D, 1);
        Con(O);
        Bajar();
        Mover(KeyCode.D, 5);
        Bajar();
        Frame(0.001f);
        // 115 here and 225 in DosLineasALaVez both fit 5 per landed piece plus 100 per cleared
        // line.
        Assert.Equal("115", Escena.ScoreT.text);
        Assert.Equal("1", Escena.LineasT.text);
        Assert.Equal(Fila(0, 8, 9), Escena.Bloques().Where(b => b.x < LogicaTetrominos.ancho && b.y < 2));
    }

    [Fact]
    public void ElNivelSubeConLasLineasYAcelera()
    {
        Frame(0);
        UI.Instance.Lineas = 4;
        Frame(0.001f);
        Frame(0.001f);
        Assert.Equal("1", Escena.NivelT.text);
        Assert.Equal(0.75f, Pieza().tiempoCaida);
    }

    [Fact]
    public void ElMarcadorSeMuestra()
    {
        Frame(0);
        UI.Instance.Score = 7;
        UI.Instance.Lineas = 2;
        Frame(0.001f);
        Assert.Equal(new[] { "7", "2", "0" }, new[] { Escena.ScoreT.text, Escena.LineasT.text, Escena.NivelT.text });
    }

    [Fact]
    public void LaPausaParaElTiempoYLasTeclas()
    {
        Con(O);
        Frame(0);
        Mover(KeyCode.Escape, 1);
        Assert.True(Escena.MenuPausa.activeSelf);
        Assert.Equal(0, Time.timeScale);
        Mover(KeyCode.A, 1);
        Assert.Equal(3, Bloques(Pieza()).Min(b => b.x));
        Mover(KeyCode.Escape, 1);
        Assert.False(Escena.MenuPausa.activeSelf);
        Assert.Equal(1, Time.timeScale);
        Menus.Instance.Pausar();
        Menus.Instance.Reanudar();
        Mover(KeyCode.A, 1);
        Assert.Equal(2, Bloques(Pieza()).Min(b => b.x));
    }

    [Fact]
    public void ReiniciarCargaUnTableroNuevo()
    {
        Con(O);
        Frame(0);
        Bajar();
        var menus = Menus.Instance;
        menus.Pausar();
        menus.Restart();
        Assert.True(Escena.Fade.activeSelf);
        CargadaDeNuevo(menus);
    }

    [Fact]
    public void SalirCierraTrasElFundido()
    {
        Frame(0);
        Frame(1.1f);
        Menus.Instance.Salir();
        Assert.True(Escena.Fade.activeSelf);
        Assert.True(Frame(1));
        Assert.False(Frame(0.2f));
    }

    [Fact]
    public void ArribaDelTodoSeAcabaElJuego()
    {
        Con(O);
        Frame(0);
        UI.Instance.NivelDificultad = 1;
        var menus = Menus.Instance;
        // Nine O pieces in the same two columns stack two rows each up to the spawn rows, which
        // ends the game and starts the fade.
        for (int i = 0; i < 9; i++) Bajar();
        Assert.Equal(0, UI.Instance.NivelDificultad);
        Assert.True(Escena.Fade.activeSelf);
        CargadaDeNuevo(menus);
    }

    [Fact]
    public void LosBloquesAsentadosFrenanMovimientoYGiro()
    {
        Con(O);
        Frame(0);
        Mover(KeyCode.A, 3);
        Bajar();
        // Bajar(0) brings the second O to the floor before it lands; the first O in columns 0 and
        // 1 stops it at column 2.
        Bajar(0);
        Mover(KeyCode.A, 2);
        Assert.Equal(2, Bloques(Pieza()).Min(b => b.x));
        Con(I);
        Bajar();
        Mover(KeyCode.A, 2);
        Bajar(2);
        Mover(KeyCode.W, 1);
        Assert.Equal(Fila(2, 1, 2, 3, 4), Bloques(Pieza()));
    }

    [Fact]
    public void DosLineasALaVez()
    {
        Con(O);
        Frame(0);
        foreach (var (tecla, veces) in new[] { (KeyCode.A, 3), (KeyCode.A, 1), (KeyCode.D, 1), (KeyCode.D, 3), (KeyCode.D, 5) })
        {
            Mover(tecla, veces);
            Bajar();
        }
        Frame(0.001f);
        Assert.Equal("225", Escena.ScoreT.text);
        Assert.Equal("2", Escena.LineasT.text);
        Assert.DoesNotContain(Escena.Bloques(), b => b.y < 2);
    }

    [Fact]
    public void EnPausaLaPiezaNoSeAsienta()
    {
        Con(O);
        Frame(0);
        Bajar(0);
        Mover(KeyCode.Escape, 1);
        var pieza = Pieza();
        // Time.time grows by deltaTime times timeScale, so these 5 s add nothing while paused.
        Frame(5);
        Assert.Equal(pieza, Pieza());
        // Time runs again during the restart's fade, and the game stays paused.
        Menus.Instance.Restart();
        Frame(0.9f);
        Assert.Equal(pieza, Pieza());
    }
}
