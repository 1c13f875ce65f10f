/*
 * Plays a fade around scene changes and quitting. Awake shows the Fade object, and Start hides it
 * after TiempoEsperar seconds. LoadScene and TransisionSalir show it again, fire the
 * StartAnimation trigger, wait and then load a scene or quit.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Transición : MonoBehaviour
{
    [SerializeField] private Animator Animator;
    [SerializeField] private GameObject Fade;
    [SerializeField] private float TiempoEsperar;

    private static Transición instance;
    public static Transición Instance { get { return instance; } }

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
      Fade.SetActive(true);
    }

    private void Start()
    {
        StartCoroutine(OcultarFade());
    }

    public void Salir()
    {
        TransisionSalir();
    }

    public void LoadScene(int Index)
    {
        StartCoroutine(CargarEscena(Index));
    }

    IEnumerator CargarEscena(int Index)
    {
        Fade.SetActive(true);
        Animator.SetTrigger("StartAnimation");
        yield return new WaitForSeconds(TiempoEsperar);
        // Turns spawning back on after a game over in LogicaTetrominos switched it off; the flag
        // is static, so the new scene sees it.
        LogicaTetrominos.generarTetratominos = true;
        SceneManager.LoadScene(Index);
    }

    public void TransisionSalir()
    {
        StartCoroutine(CerrarAplicacion());
    }

    IEnumerator CerrarAplicacion()
    {
        Fade.SetActive(true);
        Animator.SetTrigger("StartAnimation");
        // Waits 0.15 s longer than a scene load before quitting.
        yield return new WaitForSeconds(TiempoEsperar + 0.15f);
        Application.Quit();
    }

    IEnumerator OcultarFade()
    {
        yield return new WaitForSeconds(TiempoEsperar);
        Fade.SetActive(false);
    }
}
