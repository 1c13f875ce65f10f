using UnityEngine;

public class Fps : MonoBehaviour
{
    [SerializeField] private int CantidadFps;

    // Start is called before the first frame update
    void Start()
    {
        Application.targetFrameRate = CantidadFps;
    }
}
