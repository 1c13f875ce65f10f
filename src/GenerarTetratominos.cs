using UnityEngine;

public class GenerarTetratominos : MonoBehaviour
{
    public GameObject[] tetratominos;
    private int Random2;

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
        NuevoTetratomino1();
    }

    void NuevoTetratomino1()
    {
        int i;
        i = Random.Range(0, tetratominos.Length);
        Instantiate(tetratominos[i], transform.position, Quaternion.identity);
        Random2 = Random.Range(0, tetratominos.Length);
    }

    public void NuevoTetratomino()
    {
        int i;
        i = Random2;
        Instantiate(tetratominos[i], transform.position, Quaternion.identity);
        Random2 = Random.Range(0, tetratominos.Length);
    }

    public string CalcularPieza()
    {
        switch (Random2)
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
