/*
 * Writes the score, line and level counters that LogicaTetrominos updates into three text fields
 * each frame, and shows a preview of the next piece. Awake and each landing piece raise
 * CambiarPieza. While it is set, CambiarPiezas asks GenerarTetratominos for the next letter,
 * replaces the old preview with the matching prefab from Resources and clears the flag.
 */
using TMPro;
using UnityEngine;

public class UI : MonoBehaviour
{
    /// <summary>
    /// Starts true so a preview is drawn before any piece has landed.
    /// </summary>
    [HideInInspector] public bool CambiarPieza = true;
    [HideInInspector] public int Score;
    [HideInInspector] public int Lineas;
    /// <summary>
    /// Preview positions indexed in CalcularPieza's letter order: T, I, O, J, L, S, Z.
    /// </summary>
    [SerializeField] private Transform[] SpawnPiezas;
    [HideInInspector] public int NivelDificultad;
    [SerializeField] private TextMeshProUGUI ScoreT;
    [SerializeField] private TextMeshProUGUI LineasT;
    [SerializeField] private TextMeshProUGUI NivelT;
    /// <summary>
    /// The preview now shown, kept so the next change can destroy it.
    /// </summary>
    private GameObject Pieza;



    private static UI instance;
    public static UI Instance { get { return instance; } }

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else 
        if (instance != null)
        {
        Destroy(this.gameObject);
        }
        CambiarPieza = true;
    }

    // Update is called once per frame
    void Update()
    {
        ActualizarT();
        CambiarPiezas();
        
    }
    private void ActualizarT()
    {
        // Rewritten every frame, so changes other scripts make to the counters appear without any
        // notice.
        ScoreT.text = Score.ToString();
        LineasT.text = Lineas.ToString();
        NivelT.text = NivelDificultad.ToString();
    }

    private void CambiarPiezas()
    {
        // Read every frame, but acted on only while CambiarPieza is set.
        string Prediccion = GenerarTetratominos.Instance.CalcularPieza();
        if (CambiarPieza)
        {
            // A letter with no case, such as null, leaves CambiarPieza set, so the switch runs
            // again next frame.
            switch (Prediccion)
            {
                case ("T"):
                    try
                    {
                        Destroy(Pieza);
                    }
                    catch (System.Exception)
                    {
                        throw;
                    }
                    // Loads the prefab by its Resources name and places it at that letter's slot.
                    // Clearing the flag limits the preview to one change per landed piece.
                    Pieza = Instantiate(Resources.Load<GameObject>("Tetromino T 1"), SpawnPiezas[0].position, Quaternion.identity).gameObject;
                    CambiarPieza = false;
                    break;

                case ("I"):
                    try
                    {
                        Destroy(Pieza);
                    }
                    catch (System.Exception)
                    {
                        throw;
                    }
                    Pieza = Instantiate(Resources.Load<GameObject>("Tetromino I 1"), SpawnPiezas[1].position, Quaternion.identity).gameObject;
                    CambiarPieza = false;
                    break;

                case ("O"):
                    try
                    {
                        Destroy(Pieza);
                    }
                    catch (System.Exception)
                    {
                        throw;
                    }
                    Pieza = Instantiate(Resources.Load<GameObject>("Tetromino O 1"), SpawnPiezas[2].position, Quaternion.identity).gameObject;
                    CambiarPieza = false;
                    break;

                case ("J"):
                    try
                    {
                        Destroy(Pieza);
                    }
                    catch (System.Exception)
                    {
                        throw;
                    }
                    Pieza = Instantiate(Resources.Load<GameObject>("Tetromino J 1"), SpawnPiezas[3].position, Quaternion.identity).gameObject;
                    CambiarPieza = false;
                    break;

                case ("L"):
                    try
                    {
                        Destroy(Pieza);
                    }
                    catch (System.Exception)
                    {
                        throw;
                    }
                    Pieza = Instantiate(Resources.Load<GameObject>("Tetromino L 1"), SpawnPiezas[4].position, Quaternion.identity).gameObject;
                    CambiarPieza = false;
                    break;

                case ("S"):

                    try
                    {
                        Destroy(Pieza);
                    }
                    catch (System.Exception)
                    {
                        throw;
                    }
                    Pieza = Instantiate(Resources.Load<GameObject>("Tetromino S 1"), SpawnPiezas[5].position, Quaternion.identity).gameObject;
                    CambiarPieza = false;
                    break;

                case ("Z"):
                    try
                    {
                        Destroy(Pieza);
                    }
                    catch (System.Exception)
                    {
                        throw;
                    }
                    Pieza = Instantiate(Resources.Load<GameObject>("Tetromino Z 1"), SpawnPiezas[6].position, Quaternion.identity).gameObject;
                    CambiarPieza= false;
                    break;
            }
        }
    }
}
