/*
 * Sends the name and password fields, on a click of this UI element, as escaped path segments of a
 * local GET request. It stores the response body in the static urls string for other scripts to
 * read through getUrls. Every result case sets key, and Update then loads SampleScene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using System;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;


public class inputI : MonoBehaviour,IPointerClickHandler
{
    public InputField nameField;
    public InputField passField;
    /// <summary>
    /// Static, so the response text survives the scene load and stays readable through getUrls.
    /// </summary>
    public static string urls = "";
    public bool key;
    // Start is called before the first frame update
    void Start()
    {
        nameField = nameField.GetComponent<InputField>();
        passField = passField.GetComponent<InputField>();
    }

    // Update is called once per frame
    void Update()
    {
        nameField = nameField.GetComponent<InputField>();
        passField = passField.GetComponent<InputField>();
        if (key)
        {
            SceneManager.LoadScene("Scenes/SampleScene");
        }


    }


    // クリック応答
    public void OnPointerClick(PointerEventData eventData)
    {

        string uri = "http://127.0.0.1:8000/userobjfiles/";

        // Escaping keeps a slash or space in either field from splitting or breaking the path
        // segments.
        uri = uri + Uri.EscapeDataString(nameField.text ?? "") + "/" + Uri.EscapeDataString(passField.text ?? "");
        StartCoroutine(GetRequest(uri));


    }


    IEnumerator GetRequest(string uri)
    {
        using (UnityWebRequest webRequest = UnityWebRequest.Get(uri))
        {
            // Request and wait for the desired page.
            yield return webRequest.SendWebRequest();

            // On any error result urls keeps its previous value, empty at first, while the scene
            // still loads.
            switch (webRequest.result)
            {
                case UnityWebRequest.Result.ConnectionError:
                case UnityWebRequest.Result.DataProcessingError:
                    key = true;
                    break;
                case UnityWebRequest.Result.ProtocolError:
                    key = true;
                    break;
                case UnityWebRequest.Result.Success:
                    urls=webRequest.downloadHandler.text;
                    Debug.Log("Received: " + webRequest.downloadHandler.text);
                    key = true;
                    break;
            }
        }
    }

    //外部でファイルURLを参照するため
    public static string getUrls()
    {
        return urls;
    }
}
