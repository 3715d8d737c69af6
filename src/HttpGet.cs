/*
 * Fetches a text resource over HTTP when the component starts, storing the body in textdata on
 * success or logging the request error otherwise; Start waits for that coroutine to finish, then
 * logs whatever textdata holds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class HttpGet : MonoBehaviour
{
    public string textdata = "";

    IEnumerator Start()
    {
        yield return GetText();
        Debug.Log("finished: " + textdata);
    }

    public IEnumerator GetText()
    {
        using (UnityWebRequest www = UnityWebRequest.Get("http://127.0.0.1:8000/media/user_20/HarvardOxford-cortl-maxprob-thr25-1mm2.obj"))
        {
            yield return www.Send();
           
               
            
             if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error);
            }
            else
            {
                
                textdata = www.downloadHandler.text;

            }
        
        }
    }
}
