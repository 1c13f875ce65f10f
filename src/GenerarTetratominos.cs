/*
 * Spawns falling pieces at this object's position and keeps one index drawn ahead for the next
 * piece. Start spawns a random first piece. Each call to NuevoTetratomino spawns the piece held in
 * Siguiente and draws a new one, so Siguiente always names the upcoming piece. CalcularPieza turns
 * that index into the letter UI uses for its preview.
 */
using UnityEngine;

public class GenerarTetratominos : MonoBehaviour
{
    public GameObject[] tetratominos;
    private int Siguiente;

    private static GenerarTetratominos instance;
    public static GenerarTetratominos Instance { get { return instance; } }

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
    }

    // Start is called before the first frame update
    void Start()
    {
        PrimerTetratomino();
    }

    void PrimerTetratomino()
    {
        Instantiate(tetratominos[Random.Range(0, tetratominos.Length)], transform.position, Quaternion.identity);
        // Random.Range with int bounds excludes the upper bound, so Siguiente stays within 0 to
        // Length-1.
        Siguiente = Random.Range(0, tetratominos.Length);
    }

    public void NuevoTetratomino()
    {
        Instantiate(tetratominos[Siguiente], transform.position, Quaternion.identity);
        Siguiente = Random.Range(0, tetratominos.Length);
    }

    public string CalcularPieza()
    {
        switch (Siguiente)
        {
            case (0):
                return "T";

            case (1):
                return "I";

            case (2):
                return "O";

            case (3):
                return "J";

            case (4):
                return "L";

            case (5):
                return "S";

            case (6):
                return "Z";

            case (7):
                return null;
        }
        return null;
    }
}
