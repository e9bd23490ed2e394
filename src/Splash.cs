/*
 * Fades a splash image in from transparent and then loads scene index 1; the fade lasts 8 seconds
 * on the first launch, as recorded by the "frist" preference, and 2 seconds after that.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Splash : MonoBehaviour
{
    public Image image;

    // Start is called before the first frame update
    void Start()
    {

        image.color =new Color( 1,1,1,0);
        // Invoke finds the method by its name string, so renaming StartAnim or LoadScene quietly
        // stops the splash from advancing.
        Invoke("StartAnim",0.5f);
    }

    public void StartAnim()
    {
        int frist = PlayerPrefs.GetInt("frist");
        int time;
        if (frist ==0)
        {
            time = 8;
            PlayerPrefs.SetInt("frist",2);
        }
        else
        {
            time = 2;
        }
        
        image.DOColor(Color.white, time).OnComplete(LoadMain);


    }

    public void LoadMain()
    {
        Invoke("LoadScene", 1);
    }

    public void LoadScene()
    {

        SceneManager.LoadScene(1);
    }
    
    // Update is called once per frame
    void Update()
    {
        
    }
}
