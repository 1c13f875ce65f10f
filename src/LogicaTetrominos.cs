/*
 * Moves, rotates and drops the piece it sits on, one grid unit at a time, against a static grid of
 * landed blocks that every piece shares. Each move or rotation is applied first and undone if
 * limites rejects the new cells. When a fall step is rejected, the piece disables itself, asks
 * GenerarTetratominos for the next piece, records its blocks, clears full rows and flags UI to
 * refresh the preview. The level follows the line count kept in UI, and the fall interval follows
 * the level.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LogicaTetrominos : MonoBehaviour
{
    [SerializeField] private Vector3 puntoRotacion;
    [SerializeField] private string Figura;
    /// <summary>
    /// Time of the last fall step, so gravity moves the piece at most once per tiempoCaida seconds.
    /// </summary>
    private float tiempoAnterior = 0;
    public float tiempoCaida = 0.8f;

    public static int alto = 18;
    public static int ancho = 10;
    public static bool generarTetratominos = true;
    /// <summary>
    /// Indexed [column, row], 10 by 18; being static, it is the one board all pieces test against
    /// and write into.
    /// </summary>
    private static Transform[,] grid = new Transform[ancho, alto];
    
    // Update is called once per frame
    void Update()      
    {
        MoveLeft();
        MoveRight();
        Rotar();
        AumentarVelocidadCaida();
        AumentarNivelDificultad();
        AumentarDificultad();       
    }

    void MoveLeft()
    {
        if ((Input.GetKeyDown(KeyCode.LeftArrow)|| Input.GetKeyDown(KeyCode.A)) && !Menus.Instance.juegoPausado)
        {
            transform.position += new Vector3(-1, 0, 0);
            if (!limites())
            {
                transform.position += new Vector3(1, 0, 0);
            }
        }
    }

    void MoveRight()
    {
        if ((Input.GetKeyDown(KeyCode.RightArrow)|| Input.GetKeyDown(KeyCode.D)) && !Menus.Instance.juegoPausado)
        {
            transform.position += new Vector3(1, 0, 0);
            if (!limites())
            {
                transform.position += new Vector3(-1, 0, 0);
            }
        }
    }

    void Rotar()
    {
        if(!Menus.Instance.juegoPausado && (Input.GetKeyDown(KeyCode.W) || Input.GetKeyDown(KeyCode.UpArrow)))
        {
            // Turns -90 degrees about the z axis through puntoRotacion, converted from local to
            // world space; a rejected turn is reversed by +90.
            transform.RotateAround(transform.TransformPoint(puntoRotacion), new Vector3(0, 0, 1), -90);
            if (!limites())
            {
                transform.RotateAround(transform.TransformPoint(puntoRotacion), new Vector3(0, 0, 1), 90);
            }
        }
    }

    void AumentarVelocidadCaida()
    {
        if (!Menus.Instance.juegoPausado)
        {
            // Holding Down or S divides the interval by 20, e.g. 0.8 s becomes 0.04 s.
            if (Time.time - tiempoAnterior > (Input.GetKey(KeyCode.DownArrow) || Input.GetKey(KeyCode.S) ? tiempoCaida / 20 : tiempoCaida))
            {
                transform.position += new Vector3(0, -1, 0);
                // A rejected step down means the piece has landed; undoing it leaves the blocks on
                // valid cells before they are recorded.
                if (!limites())
                {
                    transform.position += new Vector3(0, 1, 0);
                    // Cleared on game over, so a piece landing during the scene transition
                    // triggers nothing until CargarEscena sets it back.
                    if (generarTetratominos)               
                    {
                    // Disabling stops this landed piece from reacting to input or gravity in later
                    // frames.
                    this.enabled = false; 
                    GenerarTetratominos.Instance.NuevoTetratomino();
                    AñadirAlGrid();
                    RevisarLineas();
                    // Set after NuevoTetratomino has drawn a new index, so the preview shows the
                    // piece after the one just spawned.
                    UI.Instance.CambiarPieza = true;
                    }
                }
                tiempoAnterior = Time.time;
            }
        }
    }

    /// <summary>
    /// Stores each child block at its rounded cell. A block in row 17 or above, the top row, resets
    /// score, speed and level, stops spawning and reloads the scene. Figura then adds points: T 4,
    /// O 5, I 5, J 7, L 8, S 10, Z 2.
    /// </summary>
    void AñadirAlGrid() 
    {
        foreach (Transform hijo in transform) 
        {
            int xRedondeada = Mathf.RoundToInt(hijo.transform.position.x);
            int yRedondeada = Mathf.RoundToInt(hijo.transform.position.y);

            grid[xRedondeada, yRedondeada] = hijo;

            if (yRedondeada >= 17)
            {
                UI.Instance.Score = 0;
                tiempoCaida = 0.8f;
                UI.Instance.NivelDificultad = 0;
                generarTetratominos = false;
                Transición.Instance.LoadScene(SceneManager.GetActiveScene().buildIndex);
            }

        }
        switch (Figura) 
        {
            case ("T"):
                UI.Instance.Score = UI.Instance.Score + 4;
                Debug.Log("Score: " + UI.Instance.Score);
                break;

            case ("O"):
                UI.Instance.Score = UI.Instance.Score + 5;
                Debug.Log("Score: " + UI.Instance.Score);
                break;

            case ("I"):
                UI.Instance.Score = UI.Instance.Score + 5;
                Debug.Log("Score: " + UI.Instance.Score);
                break;

            case ("J"):
                UI.Instance.Score = UI.Instance.Score + 7;
                Debug.Log("Score: " + UI.Instance.Score);
                break;

            case ("L"):
                UI.Instance.Score = UI.Instance.Score + 8;
                Debug.Log("Score: " + UI.Instance.Score);
                break;

            case ("S"):
                UI.Instance.Score = UI.Instance.Score + 10;
                Debug.Log("Score: " + UI.Instance.Score);
                break;

            case ("Z"):
                UI.Instance.Score = UI.Instance.Score + 2;
                Debug.Log("Score: " + UI.Instance.Score);
                break;


        }

    }

    /// <summary>
    /// True only if every child block rounds to a cell in columns 0 to 9 and rows 0 to 17 that
    /// holds no landed block; rounding absorbs float drift after rotations.
    /// </summary>
    bool limites() 
    {
        foreach (Transform hijo in transform) 
        {
             int xRedondeada = Mathf.RoundToInt(hijo.transform.position.x);
             int yRedondeada = Mathf.RoundToInt(hijo.transform.position.y);

            if (xRedondeada < 0 || xRedondeada >= ancho || yRedondeada < 0 || yRedondeada >= alto)
            {
                return false;
            }

            if (grid[xRedondeada, yRedondeada] != null) 
            {
                return false;
            }
        }

        return true;
    }

    void RevisarLineas() 
    {
        // Scanning downward means the rows that drop into a cleared row were checked already, and
        // any of them that was full would have been cleared then.
        for (int i = alto - 1; i >= 0; i--) 
        {
            if (TieneLinea(i))
            {
                BorrarLinea(i);
                BajarLinea(i);
            }
        }
    }

    /// <summary>
    /// A full row at once earns 100 points and one line in UI, so each row should be tested only
    /// once per landing.
    /// </summary>
    bool TieneLinea(int i)
    {
        for (int j = 0; j < ancho; j++)
        {
            if (grid[j, i] == null)
            {
                return false;
            }
        }
        UI.Instance.Score = UI.Instance.Score + 100;
        UI.Instance.Lineas = UI.Instance.Lineas + 1;
        Debug.Log("Score: " + UI.Instance.Score + " Lineas: " + UI.Instance.Lineas);
        return true;
    }

    void BorrarLinea(int i) 
    {
        for(int j = 0;j < ancho; j++)
        {
            Destroy(grid[j, i].gameObject);
            grid[j, i] = null;
        }
    }

    void BajarLinea(int i) 
    {
        // Moves blocks from row y to y-1, in the grid and on screen, for each row from i upward;
        // row i is already empty, so every row above it drops by one.
        for(int y = i; y < alto; y++)
        {
            for(int j = 0;j < ancho; j++)
            {
                if (grid[j,y] != null) 
                {
                    grid[j, y-1] = grid[j, y];
                    grid[j, y] = null;
                    grid[j, y-1].transform.position -= new Vector3(0, 1, 0);
                }
            }
        }
    }

    /// <summary>
    /// Maps the line count to a level, e.g. 5 lines give level 1 and 30 give level 5; a count in
    /// none of the listed ranges leaves the level as it was.
    /// </summary>
    private void AumentarNivelDificultad()
    {
        switch (UI.Instance.Lineas)
        {
            case int n when (n <= 3):
                break;

            case int n when (n > 3 && n < 7):
                UI.Instance.NivelDificultad = 1;
                break;

            case int n when (n > 7 && n < 12):
                UI.Instance.NivelDificultad = 2;
                break;

            case int n when (n > 12 && n < 18):
                UI.Instance.NivelDificultad = 3;
                break;

            case int n when (n > 18 &&  n < 25):
                UI.Instance.NivelDificultad = 4;
                break;

            case int n when (n > 25 && n < 33):
                UI.Instance.NivelDificultad = 5;
                break;

            case int n when (n > 33 && n < 42):
                UI.Instance.NivelDificultad = 6;
                break;

            case int n when (n > 42 && n < 52):
                UI.Instance.NivelDificultad = 7;
                break;

            case int n when (n > 52 && n < 63):
                UI.Instance.NivelDificultad = 8;
                break;

            case int n when (  n > 63 &&  n < 75):
                UI.Instance.NivelDificultad = 9;
                break;

            case int n when (  n > 75 &&  n < 88):
                UI.Instance.NivelDificultad = 10;
                break;

            case int n when ( n > 88 &&  n < 102):
                UI.Instance.NivelDificultad = 11;
                break;

            case int n when (n > 102):
                UI.Instance.NivelDificultad = 12;
                break;

        }
    }

    /// <summary>
    /// Shortens the interval by 0.05 s per level from 0.8 s, e.g. level 12 gives 0.8 - 12 × 0.05 =
    /// 0.2 s; level 0 has no case, so the value stays as it is.
    /// </summary>
    private void AumentarDificultad()
    { 
        switch (UI.Instance.NivelDificultad)
        {
            
            case (1):
                tiempoCaida = 0.75f;
                Debug.Log(tiempoCaida);
                break;
                
            case (2):
                tiempoCaida = 0.7f;
                Debug.Log(tiempoCaida);
                break;
                
            case (3):
                tiempoCaida = 0.65f;
                Debug.Log(tiempoCaida);
                break;
                
            case (4):
                tiempoCaida = 0.6f;
                Debug.Log(tiempoCaida);
                break;
                
            case (5):
                tiempoCaida = 0.55f;
                Debug.Log(tiempoCaida);
                break;

            case (6):
                tiempoCaida = 0.5f;
                Debug.Log(tiempoCaida);
                break;

            case (7):
                tiempoCaida = 0.45f;
                Debug.Log(tiempoCaida);
                break;

            case (8):
                tiempoCaida = 0.4f;
                Debug.Log(tiempoCaida);
                break;

            case (9):
                tiempoCaida = 0.35f;
                Debug.Log(tiempoCaida);
                break;

            case (10):
                tiempoCaida = 0.3f;
                Debug.Log(tiempoCaida);
                break;

            case (11):
                tiempoCaida = 0.25f;
                Debug.Log(tiempoCaida);
                break;

            case (12):
                tiempoCaida = 0.2f;
                Debug.Log(tiempoCaida);
                break;
        }

    }
}
