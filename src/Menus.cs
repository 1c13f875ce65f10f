/*
 * Escape toggles pause. Pausing stops scaled time, shows the pause menu and sets juegoPausado,
 * which pieces check before handling input. A second instance destroys its own GameObject.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Menus : MonoBehaviour
{
    [SerializeField] private GameObject MenuPausa;
    [HideInInspector] public bool juegoPausado = false;

    private static Menus instance;
    public static Menus Instance { get { return instance; } }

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

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (juegoPausado == true)
            {
                Reanudar();
            }
            else
            {
                Pausar();
            }
        }
    }

    public void Reanudar()
    {
        juegoPausado = false;
        Time.timeScale = 1;
        MenuPausa.SetActive(false);
    }

    public void Pausar()
    {
        juegoPausado = true;
        Time.timeScale = 0;
        MenuPausa.SetActive(true);
    }

    /// <summary>
    /// Time scale goes back to 1 before the transition because its coroutine waits with
    /// WaitForSeconds, which counts scaled time and would never finish at 0.
    /// </summary>
    public void Restart()
    {
        juegoPausado = true;
        Time.timeScale = 1;
        Transición.Instance.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

    public void Salir()
    {
        juegoPausado = true;
        Time.timeScale = 1;
        Transición.Instance.TransisionSalir();
    }
}
