// Small replacement of the TriLib model loader, not TriLib itself: downloads an OBJ model and builds it with the
// engine stand-in's OBJ reading. Only what the scripts call.
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

namespace TriLibCore
{
    public class AssetLoaderOptions { }

    public class AssetLoaderContext
    {
        public GameObject RootGameObject;
        public string Filename;
    }

    public interface IContextualizedError { }

    class ContextualizedError : IContextualizedError
    {
        public string error;
        public override string ToString() => error;
    }

    public static class AssetLoader
    {
        public static AssetLoaderOptions CreateDefaultLoaderOptions() => new AssetLoaderOptions();
    }

    public static class AssetDownloader
    {
        public static UnityWebRequest CreateWebRequest(string uri) => UnityWebRequest.Get(uri);

        // downloads, builds the model (Filename is the URL's path), calls onLoad, then onMaterialsLoad; a failed download calls onError
        public static Coroutine LoadModelFromUri(UnityWebRequest unityWebRequest, Action<AssetLoaderContext> onLoad, Action<AssetLoaderContext> onMaterialsLoad,
            Action<AssetLoaderContext, float> onProgress, Action<IContextualizedError> onError, GameObject wrapperGameObject,
            AssetLoaderOptions assetLoaderOptions, object customContextData, string fileExtension)
        {
            return Engine.Run(Load(unityWebRequest, onLoad, onMaterialsLoad, onError), null);
        }

        static IEnumerator Load(UnityWebRequest request, Action<AssetLoaderContext> onLoad, Action<AssetLoaderContext> onMaterialsLoad, Action<IContextualizedError> onError)
        {
            yield return request.SendWebRequest();
            if (request.result != UnityWebRequest.Result.Success)
            {
                onError?.Invoke(new ContextualizedError { error = request.error });
                yield break;
            }
            var path = new Uri(request.url).AbsolutePath;
            var context = new AssetLoaderContext { Filename = path, RootGameObject = Resources.ModelFromObj(System.IO.Path.GetFileNameWithoutExtension(path), request.downloadHandler.text) };
            onLoad?.Invoke(context);
            onMaterialsLoad?.Invoke(context);
        }
    }
}

// the scripts name these namespaces; they hold nothing that the scripts call
namespace TriLibCore.General
{
    class General { }
}

namespace TriLibCore.Extensions
{
    class Extensions { }
}
