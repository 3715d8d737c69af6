/*
 * Loads brain models from two sources: it instantiates every GameObject under the Resources path
 * BrainAtlas/AAL3v as atlas objects, and downloads each newline-separated URL from
 * inputI.getUrls() as a model through TriLib. Every downloaded root joins Objs. Once Objs.Count
 * reaches count_objects, which drops by one for each failed download, startkey turns on. On that
 * first frame AtlasObjconfig recentres and shrinks both sets, records three orientations, and
 * parents each download under the atlas object with the same name prefix. After that, each frame
 * lets the slider spread the atlas objects and the x, y and z toggles switch between the stored
 * orientations.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TriLibCore;
using TriLibCore.Extensions;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class TESTOBJGEN : MonoBehaviour
{

    /// <summary>
    /// Downloaded model roots, appended by OnLoad in the order their loads complete.
    /// </summary>
    public List<GameObject> Objs = new List<GameObject>();
    /// <summary>
    /// Atlas instances; LineGen1 indexes its graph matrices by the order of this list.
    /// </summary>
    public List<GameObject> AtlasObjs = new List<GameObject>();
    /// <summary>
    /// Expected download count, taken as the number of '\n' characters: "a\nb\n" splits into 3
    /// pieces, giving 2. So each URL must end with a newline to be counted.
    /// </summary>
    public int count_objects;
    /// <summary>
    /// Set once every expected model has arrived, and set here as well when the URL string is
    /// empty; LineGen1 polls it.
    /// </summary>
    public bool startkey=false;

    IEnumerator Start()
    {
        yield return startD();
        if (inputI.getUrls() == "") { startkey = true; }
    }


    public IEnumerator startD()
    {
        string URLS =inputI.getUrls();
        Debug.Log(Application.dataPath);
        count_objects = URLS.Split('\n').Length - 1;
        // Atlas objects are instantiated before any download starts, so they already exist when
        // AtlasObjconfig is built.
        ReadFiles();
        for (int i = 0; i < URLS.Split('\n').Length; i++)
        {
            // Skips empty pieces, such as the one after a trailing newline.
            if (URLS.Split('\n')[i] == "") { continue; }
            var assetLoaderOptions = AssetLoader.CreateDefaultLoaderOptions();
            var webRequest = AssetDownloader.CreateWebRequest(URLS.Split('\n')[i]);
            // Starts one request per non-empty line; results arrive through OnLoad,
            // OnMaterialsLoad and OnError.
            yield return AssetDownloader.LoadModelFromUri(webRequest, OnLoad, OnMaterialsLoad, OnProgress, OnError, null, assetLoaderOptions, null, "obj");
        }

    }

    void ReadFiles()
    {
        
        // Instantiate appends "(Clone)" to names, so each instance gets the prefab name back;
        // SetLoadObjsParent matches against that name.
        foreach (GameObject atlasObject in Resources.LoadAll("BrainAtlas/AAL3v", typeof(GameObject)))
        {
            GameObject instantiatedObject=Instantiate(atlasObject, Vector3.zero, Quaternion.identity);
            instantiatedObject.name = atlasObject.name;
            AtlasObjs.Add(instantiatedObject);

        }
    }


    void Update()
    {
        // Checked every frame, so startkey also turns on when failures lower count_objects to the
        // number already loaded.
        if (count_objects == Objs.Count) { startkey = true; }
        if (startkey) {
            if (loopcount == 0) {
                Debug.Log("suc");
                // Built only once. It needs scene objects named BRAINPos, BRAIN, AtlasBRAIN and
                // Slider, and update_position also looks up x, y and z.
                Atlasobjset = new AtlasObjconfig(AtlasObjs, Objs, "AtlasBRAIN");
          }
            Atlasobjset.update_position();
            loopcount++;
        }
    }
    private void OnProgress(AssetLoaderContext assetLoaderContext, float progress)
    {

    }
    private void OnError(IContextualizedError contextualizedError)
    {
        // Lowers the expected count so Update can still reach startkey despite the failure.
        count_objects--;

    }
    private void OnLoad(AssetLoaderContext assetLoaderContext)
    {
        var root = assetLoaderContext.RootGameObject;
        // The root stays hidden until OnMaterialsLoad shows it.
        root.SetActive(false);
        // Keeps the last path segment, so a/b/12_model.obj becomes 12_model.obj; the part before
        // the first '_' is later used to choose the parent.
        root.name = assetLoaderContext.Filename.Split('/')[assetLoaderContext.Filename.Split('/').Length - 1];
        Objs.Add(root);
    }
    
    /// <summary>
    /// Starts at 1 so the first finished model reads 1/N; with three expected, the label shows 1/3,
    /// 2/3 and then 3/3.
    /// </summary>
    int loadcount =1;
   
    private void OnMaterialsLoad(AssetLoaderContext assetLoaderContext)
    {

        assetLoaderContext.RootGameObject.SetActive(true);
        text.text = loadcount++ + "/" + count_objects;
       
    }
    public Text text;
    private int loopcount;
    private AtlasObjconfig Atlasobjset;
    private class AtlasObjconfig {

        private Color color;
        public struct ObjInfo {
            public GameObject obj;
            public Vector3 pos;
        }
        public struct Saveinfo{
            public Vector3 position;
            public Quaternion rotation;
            public Vector3 scale;
        }
        /// <summary>
        /// Last slider value applied; update_position re-lays out the objects only when the value
        /// differs.
        /// </summary>
        private float sliderstate;
        private float distance; 
        public string parent;
        public ObjInfo[] Objs;
        public List<GameObject> LoadObjs;
        public ObjInfo[] testsPher;

        
        /// <summary>
        /// World centre of all atlas objects, recomputed after shrinking and after each
        /// ResetPosition.
        /// </summary>
        private Vector3 Center;
        private Vector3 LoadCenter;
        /// <summary>
        /// For each atlas object, the transforms captured for views 0, 1 and 2, which the x, y and
        /// z toggles select.
        /// </summary>
        private Saveinfo[,] saveInfos;
        private GameObject TargetObject;
        /// <summary>
        /// Index of the view last applied; -1 means none yet, so the first toggle found on always
        /// triggers ResetPosition.
        /// </summary>
        private int state=-1;
        /// <summary>
        /// Scale applied to every object; positions are multiplied by the same factor, so the
        /// relative layout is kept at 1/100 size.
        /// </summary>
        private float ini_scale=0.01f;
        /// <summary>
        /// Steps run in order: downloads are placed first, then atlas objects are parented under
        /// parent, centred and shrunk, three views are captured with BRAINPos rotated between
        /// SavePosition calls, and finally colliders are added and downloads are parented under
        /// their matching atlas objects.
        /// </summary>
        public AtlasObjconfig(List<GameObject>Objs, List<GameObject>LoadObjs, string parent)
        {
            this.LoadObjs = LoadObjs;
            TargetObject = GameObject.Find("BRAINPos");
            SetLoadPosition();
            sliderstate = GameObject.Find("Slider").GetComponent<Slider>().value;
            distance = 1;
            this.parent = parent;
            this.Objs = new ObjInfo[Objs.Count];
            saveInfos = new Saveinfo[Objs.Count, 3];
            testsPher = new ObjInfo[Objs.Count];
            for (int i = 0; i < Objs.Count; i++) {
                this.Objs[i].obj = Objs[i];
                this.Objs[i].obj.transform.parent = GameObject.Find(parent).transform;
            }
            
            Center = GetCenterPosition(GameObject.Find(parent).transform);
            Debug.Log(Center);
            for (int i = 0; i < Objs.Count; i++)
            {
                this.Objs[i].obj.SetActive(true);
                // pos first holds the object's bounds centre relative to the group centre.
                this.Objs[i].pos = GetCenterPosition(this.Objs[i].obj.transform) - Center;
                // Moves the first child by the negative of the current bounds centre; a centre of
                // (40,10,0) shifts it by (-40,-10,0), recentring the mesh before scaling.
                this.Objs[i].obj.transform.GetChild(0).transform.position -= GetCenterPosition(this.Objs[i].obj.transform);
                this.Objs[i].obj.transform.localScale = new Vector3(ini_scale, ini_scale, ini_scale);
                // Places the object at its offset times ini_scale, so an offset of (40,10,0)
                // becomes (0.4,0.1,0).
                this.Objs[i].obj.transform.position = ini_scale * this.Objs[i].pos;
                // pos is then reread as the object's new world centre, the value that the spread
                // formula scales.
                this.Objs[i].pos = GetCenterPosition(this.Objs[i].obj.transform);
            }
            Center = GetCenterPosition(GameObject.Find(parent).transform);
            Debug.Log(saveInfos[0,0].position);
            // Turns BRAINPos about its own bounds centre. View 0 is captured after these two
            // quarter turns, view 1 after one more about down, and view 2 after two more.
            TargetObject.transform.RotateAround(GetCenterPosition(TargetObject.transform), Vector3.back, 90);//뒤집어
            TargetObject.transform.RotateAround(GetCenterPosition(TargetObject.transform), Vector3.left, 90);
            SavePosition(0);
            Debug.Log(saveInfos[0, 0].position);
            TargetObject.transform.RotateAround(GetCenterPosition(TargetObject.transform), Vector3.down, 90);//뒤집어
            SavePosition(1);
            TargetObject.transform.RotateAround(GetCenterPosition(TargetObject.transform), Vector3.down, 90);//뒤집어
            TargetObject.transform.RotateAround(GetCenterPosition(TargetObject.transform), Vector3.back, 90);//뒤집어
            SavePosition(2);
     
            setcomponent();
            SetLoadObjsParent(Objs);

        }

        /// <summary>
        /// Records world position, rotation and local scale of every atlas object into column num,
        /// which must be 0, 1 or 2.
        /// </summary>
        public void SavePosition(int num) {
            for (int i = 0; i < Objs.Length; i++) {
                saveInfos[i, num].position = Objs[i].obj.transform.position;
                saveInfos[i, num].rotation = Objs[i].obj.transform.rotation;
                saveInfos[i,num].scale = Objs[i].obj.transform.localScale; 

            }
        }
        /// <summary>
        /// Restores view num, resets each pos to its saved position, and reapplies the current
        /// slider spread around the new Center, so switching views keeps the spread setting.
        /// </summary>
        public void ResetPosition(int num) {
            for (int i = 0; i < Objs.Length; i++)
            {
                Objs[i].obj.transform.position = saveInfos[i,num].position;
                Objs[i].obj.transform.rotation = saveInfos[i, num].rotation;
                Objs[i].obj.transform.localScale = saveInfos[i, num].scale;
                Objs[i].pos = saveInfos[i, num].position;
            }
            Center = GetCenterPosition(GameObject.Find(parent).transform);
            sliderstate = GameObject.Find("Slider").gameObject.GetComponent<Slider>().value;

            foreach (var item in Objs)
            {
                Debug.Log("g");
                // position = (2s + 1) * pos + Center; with s = 0.5, pos (1,0,0) and Center (0,2,0)
                // the result is (2,2,0).
                item.obj.transform.position = (2 * sliderstate + 1) * item.pos + Center;
            }
        }


        /// <summary>
        /// Applies the constructor's recentring and shrinking to the downloads after they are
        /// parented under BRAIN, and tints each mesh green.
        /// </summary>
        private void SetLoadPosition() {
            
            SetLoadCenter(LoadObjs);
            ObjInfo[] LoadObjsInfo = new ObjInfo[LoadObjs.Count];
            for (int i = 0; i < LoadObjs.Count; i++)
            {
                LoadObjs[i].transform.GetChild(0).GetComponent<MeshRenderer>().material.color = Color.green;
                LoadObjsInfo[i].obj = LoadObjs[i];
                LoadObjsInfo[i].pos = GetCenterPosition(LoadObjs[i].transform) - LoadCenter;
            }
            foreach (var item in LoadObjsInfo)
            {
                // Since pos is centre minus LoadCenter, pos + LoadCenter is the model's world
                // centre; a centre of (5,0,0) puts the mesh child at (-5,0,0).
                item.obj.transform.GetChild(0).transform.position = -(item.pos + LoadCenter);
                item.obj.transform.localScale = new Vector3(ini_scale, ini_scale, ini_scale);
                item.obj.transform.position = ini_scale * item.pos;
            }

        }
        /// <summary>
        /// Parenting every model under BRAIN first makes LoadCenter the centre of BRAIN's whole
        /// hierarchy, including anything else already beneath it.
        /// </summary>
        private void SetLoadCenter(List<GameObject> LoadObjs) {
            foreach(var item in LoadObjs)
            {
                item.transform.parent = GameObject.Find("BRAIN").transform;
            }

            LoadCenter = GetCenterPosition(GameObject.Find("BRAIN").transform);



        }
        /// <summary>
        /// Objs here is the atlas list passed in, not the ObjInfo array field. Each model goes
        /// under the first atlas object with the same text before the first '_', so model 12_a.obj
        /// goes under atlas 12_b; a model with no match stays under BRAIN.
        /// </summary>
        private void SetLoadObjsParent(List<GameObject> Objs) {
            for (int i = 0; i < LoadObjs.Count; i++)
            {
                string LoadObjname = LoadObjs[i].name.Split('_')[0];
                GameObject SelfObj= Objs.Find(n => (n.name.Split('_')[0] == LoadObjname));
                if (SelfObj == null) { continue; }
                LoadObjs[i].transform.parent = SelfObj.transform;

            }
        }

        /// <summary>
        /// Gives each atlas mesh child a BoxCollider, an ObjectClick component and the Player tag,
        /// and resets its colour to white; from then on GetCenterPosition includes these colliders.
        /// </summary>
        public void setcomponent() {
            for (int i =0;i<Objs.Length;i++) {
            Objs[i].obj.transform.GetChild(0).gameObject.AddComponent<BoxCollider>();
            Objs[i].obj.transform.GetChild(0).gameObject.AddComponent<ObjectClick>();
                Objs[i].obj.transform.GetChild(0).gameObject.tag = "Player";
                Objs[i].obj.transform.GetChild(0).gameObject.GetComponent<MeshRenderer>().material.color = Color.white;
        }
        }
        public void update_position() {
            // Re-lays out the atlas objects only when the slider value has changed since the last
            // layout.
            if (sliderstate != GameObject.Find("Slider").gameObject.GetComponent<Slider>().value) {
                sliderstate = GameObject.Find("Slider").gameObject.GetComponent<Slider>().value;
                foreach (var item in Objs)
                {
                    Debug.Log("g");
                    item.obj.transform.position = (2 * sliderstate + 1) * item.pos + Center;
                }
            }


            // A view is restored only when its toggle is on and it differs from the last view
            // applied, so a held toggle does not reapply every frame; toggles are checked in x, y,
            // z order.
            if (GameObject.Find("x").GetComponent<Toggle>().isOn) {
                if (state != 0)
                {
                    Debug.Log("x");
                    ResetPosition(0);
                    
                }
                state = 0;
            }
            if (GameObject.Find("y").GetComponent<Toggle>().isOn) {
                if (state != 1)
                {
                    Debug.Log("y");
                    ResetPosition(1);
                }
                state = 1;
                
            }
            if (GameObject.Find("z").GetComponent<Toggle>().isOn) {
                if (state != 2)
                {
                    Debug.Log("z");
                    ResetPosition(2);
                }
                state = 2;
            }

        }



        /// <summary>
        /// Same centre calculation as in LineGen1: the union of collider and renderer bounds over
        /// the target and all its descendants, inactive ones included, with the transform position
        /// used when there are none.
        /// </summary>
        public static Vector3 GetCenterPosition(Transform target)
        {
            // 대상으로부터 Collider 컴포넌트 모두 찾기
            Collider[] colliders = target.GetComponentsInChildren<Collider>(true);
            Renderer[] renderers = target.GetComponentsInChildren<Renderer>(true);
            // 콜라이더나 렌더러가 하나도 없으면 기본 위치 반환
            if (colliders.Length == 0 && renderers.Length == 0)
                return target.position;

            // Keeps the zero start values of min and max out of the result until the first bounds
            // replace them.
            bool hasBound = false; // 체크용 변수
            Vector3 min = Vector3.zero;
            Vector3 max = Vector3.zero;

            // 콜라이더 크기 연산
            for (int i = 0; i < colliders.Length; i++)
            {
                // 콜라이더 크기
                Bounds bounds = colliders[i].bounds;
                Vector3 center = bounds.center;
                Vector3 extents = bounds.size * 0.5f;

                // 최초로 한 번은 min, max 갱신
                if (!hasBound)
                {
                    min.x = center.x - extents.x;
                    min.y = center.y - extents.y;
                    min.z = center.z - extents.z;

                    max.x = center.x + extents.x;
                    max.y = center.y + extents.y;
                    max.z = center.z + extents.z;

                    hasBound = true;
                }
                // min.max 크기 연산
                else
                {
                    if (min.x > center.x - extents.x)
                        min.x = center.x - extents.x;
                    if (min.y > center.y - extents.y)
                        min.y = center.y - extents.y;
                    if (min.z > center.z - extents.z)
                        min.z = center.z - extents.z;

                    if (max.x < center.x + extents.x)
                        max.x = center.x + extents.x;
                    if (max.y < center.y + extents.y)
                        max.y = center.y + extents.y;
                    if (max.z < center.z + extents.z)
                        max.z = center.z + extents.z;
                }
            }

            // 렌더러 크기 연산
            for (int i = 0; i < renderers.Length; i++)
            {
                // 렌더러 크기
                Bounds bounds = renderers[i].bounds;
                Vector3 center = bounds.center;
                Vector3 extents = bounds.size * 0.5f;

                // 최초로 한 번은 min, max 갱신
                if (!hasBound)
                {
                    min.x = center.x - extents.x;
                    min.y = center.y - extents.y;
                    min.z = center.z - extents.z;

                    max.x = center.x + extents.x;
                    max.y = center.y + extents.y;
                    max.z = center.z + extents.z;

                    hasBound = true;
                }
                // min.max 크기 연산
                else
                {
                    if (min.x > center.x - extents.x)
                        min.x = center.x - extents.x;
                    if (min.y > center.y - extents.y)
                        min.y = center.y - extents.y;
                    if (min.z > center.z - extents.z)
                        min.z = center.z - extents.z;

                    if (max.x < center.x + extents.x)
                        max.x = center.x + extents.x;
                    if (max.y < center.y + extents.y)
                        max.y = center.y + extents.y;
                    if (max.z < center.z + extents.z)
                        max.z = center.z + extents.z;
                }
            }

            // 중심 반환
            return (min + max) / 2;
        }




    }



}
