using System;
using TriLibCore;
using TriLibCore.General;
using UnityEngine;

public class testtrilib : MonoBehaviour
{
    void OnGUI()
    {
        if (GUILayout.Button("Load Model from URL"))
        {
            var webRequest = AssetDownloader.CreateWebRequest("http://127.0.0.1:8000/media/user_35/image_10426_1.obj");

            var assetLoaderOptions = AssetLoader.CreateDefaultLoaderOptions();

            AssetDownloader.LoadModelFromUri(webRequest, OnLoad, OnMaterialsLoad, OnProgress, OnError, null, assetLoaderOptions,
                null,"obj");
        }
    }
    void OnProgress(AssetLoaderContext assetLoaderContext, float progress)
    {

    }

    void OnError(IContextualizedError contextualizedError)
    {
        //失敗したとき
        Debug.Log(contextualizedError);
    }

    void OnLoad(AssetLoaderContext assetLoaderContext)
    {

        //IMPORTANT: 
        //Do your loading from the model scene here: rename, set tag and layers, etc... 
        //Note that materials will NOT be created at this point.

        var rootGameObject = assetLoaderContext.RootGameObject;
        rootGameObject.name = assetLoaderContext.Filename.Split('/')[assetLoaderContext.Filename.Split('/').Length - 1];
        
        rootGameObject.SetActive(false);
    }

    void OnMaterialsLoad(AssetLoaderContext assetLoaderContext)
    {
        //IMPORTANT: 
        //Materials are loaded here. Rename them, change shaders, textures, etc...
        assetLoaderContext.RootGameObject.SetActive(true);
    }
}
