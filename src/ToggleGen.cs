/*
 * Builds, once the ObjGen object's TESTOBJGEN startkey turns true, one UI row per object in its
 * AtlasObjs list, then runs every frame. On the first such frame it fills a table with three
 * columns: a list toggle, a content panel and the object itself. Each later frame it finds the
 * active toggle of the SelectGraphs group, gets or creates a GraphMap for it, and feeds that map
 * the index of the panel whose "anker" button is on. The map pairs two readings into a directed
 * edge. toggleOnoff then shows or hides each object and panel from its list toggle.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ToggleGen : MonoBehaviour
{
    /// <summary>
    /// Row i holds [list toggle, content panel, loaded object]; rows follow the order of
    /// TESTOBJGEN.AtlasObjs.
    /// </summary>
    public GameObject[,] toggles;
    private int togglenum;
    private int loopcount;

    private string objname;

    /// <summary>
    /// Reads startkey and AtlasObjs from the ObjGen object at the moment it is built, so it must be
    /// built after TESTOBJGEN has filled its list.
    /// </summary>
    private class ObjGen_Val
    {
        public bool startkey;
        public List<GameObject> Objs;
        public ObjGen_Val()
        {
            startkey = GameObject.Find("ObjGen").GetComponent<TESTOBJGEN>().startkey;
            Objs = GameObject.Find("ObjGen").GetComponent<TESTOBJGEN>().AtlasObjs;
        }
    }

    /// <summary>
    /// One directed adjacency matrix over the rows of the toggle table, tied to one toggle of the
    /// SelectGraphs group and filled two button readings at a time.
    /// </summary>
    public class GraphMap
    {
        private bool[,] Graph;
        private Toggle selectedTo;
        private int num;
        private int setnumber;
        private Color graphcolor;
        public GameObject[,] toggles;
        /// <summary>
        /// Two slots for a pending pair of row indices; -1 marks an empty slot.
        /// </summary>
        private int[] Ons = new int[2];

        public GraphMap(Toggle selectedTo,GameObject[,] toggles)
        {
            this.selectedTo = selectedTo;
            this.toggles = toggles;
            // The matrix is square in the row count, so Graph[a, b] means an edge from row a to
            // row b.
            num = toggles.GetLength(0);
            Graph = new bool[num,num];
            for (var i=0;i<2;i++)
            {
                Ons[i] = -1;
            }
            for (var i = 0; i < num; i++)
            {
                for (var j = 0; j < num; j++)
                {
                    Graph[i, j] = false;
                }
            }
        }
        public Toggle GetselectedTo
        {
            get { return selectedTo; }
        }

        /// <summary>
        /// Each call fills the next empty slot, and the call after both are full records the edge
        /// and clears them. Example: a frame with row 2 on gives Ons = [2, -1], a frame with row 5
        /// on gives [2, 5], and the next call sets Graph[2, 5] and resets. Its own reading is
        /// discarded on that call. A reading of -1 leaves the slot empty. A button held on for two
        /// frames fills both slots with the same index.
        /// </summary>
        public void makeGraph()
        {

            int ret = getButton();
            if (Ons[0] == -1)
            {
                Ons[0] = ret;
                return;
            }
            if (Ons[1] == -1)
            {
                Ons[1] = ret;
                return;
            }
            if (Ons[0] != -1 && Ons[1] != -1)
            {
                Graph[Ons[0], Ons[1]] = true;
                Ons[0] = -1;
                Ons[1] = -1;
            }
        }

        public bool[,] GetGraph
        {
            get { return Graph; }
        }

        /// <summary>
        /// Returns the lowest row whose panel's "anker" child reports buttonOn.state true, or -1 if
        /// none does.
        /// </summary>
        int getButton()
        {
            for (var i = 0; i < num; i++)
            {
                if (toggles[i, 1].transform.Find("anker").GetComponent<buttonOn>().state == true)
                {
                    return i;
                }
            }
            return -1;
        }
        public int GetSetSetnumber
        {
            get { return setnumber; }
            set { setnumber = value; }
        }

        public Color GetSetColor
        {
            get { return graphcolor; }
            set { graphcolor = value; }
        }
    }

    public int[] Ons = new int[2];
    public List<GraphMap> Graphs = new List<GraphMap>();
    public float intensity = 10f;
    // Start is called before the first frame update
    void Start()
    {
        
    }
    // Update is called once per frame

    void Update()
    {
        if (GameObject.Find("ObjGen").GetComponent<TESTOBJGEN>().startkey)
        {
            // loopcount is 0 only on the first frame after startkey turns true, so the table is
            // built once.
            if (loopcount == 0)
            {
                //初期化処理いろいろ
                ObjGen_Val val = new ObjGen_Val();
                togglenum = val.Objs.Count;
                toggles = new GameObject[val.Objs.Count, 3];
                for (var i = 0; i < togglenum; i++)
                {
                    //name加工
                    objname = val.Objs[i].name.Substring(val.Objs[i].name.IndexOf("_")+1);
                    //GenToggle
                    toggles[i, 0] = Gentoggles();
                    // Passing false keeps the prefab's local layout values under the new UI parent
                    // instead of its world position.
                    toggles[i, 0].transform.SetParent(GameObject.FindGameObjectWithTag("ScrollContent").transform, false);
                    toggles[i, 0].GetComponentInChildren<Text>().text = objname;

                    //GenContent
                    toggles[i, 1] = GenContents();
                    toggles[i, 1].transform.SetParent(GameObject.FindGameObjectWithTag("Sub").transform, false);
                    toggles[i, 1].transform.Find("Button").GetComponentInChildren<Text>().text = objname;

                    //OBJファイルをbutton3にアタッチ
                    toggles[i, 2] = val.Objs[i];        
                }
                // FirstOrDefault yields null when no toggle in the group is on, so a GraphMap can
                // be keyed by null.
                Toggle selectedTo = GameObject.FindGameObjectWithTag("SelectGraphs").GetComponent<ToggleGroup>().ActiveToggles().FirstOrDefault();
                Graphs.Add(new GraphMap(selectedTo,toggles));

                //初期化
                for (int i = 0; i < 2; i++)
                {
                    Ons[i] = -1;
                }
            }
            loopcount++;
            //Graphsえらばれたかどうか
            Toggle to = GameObject.FindGameObjectWithTag("SelectGraphs").GetComponent<ToggleGroup>().ActiveToggles().FirstOrDefault();
            bool start = true;
            // Every GraphMap whose toggle is the active one gets this frame's reading; start stays
            // true only if none matched.
            foreach (GraphMap i in Graphs)
            {
                if (i.GetselectedTo==to)
                {
                    start = false;

                    i.makeGraph();
                }
            }
            if (start)
            {
                // A toggle seen for the first time gets a new map, which takes this frame's
                // reading as its first slot.
                GraphMap prop = new GraphMap(to,toggles);
                prop.makeGraph();
                Graphs.Add(prop);
            }


            toggleOnoff();
            makeGraph();
            

        }
    }
     
    /// <summary>
    /// Runs over every row each frame, so the scene always matches the current list-toggle states.
    /// </summary>
    void toggleOnoff()
    {
        for (int i = 0; i < togglenum; i++)
        {
            if (toggles[i,0].GetComponent<state>().ISON)
            {
                //見つめ状態
                toggles[i, 1].transform.SetParent(GameObject.Find("Canvas").transform, false);
                toggles[i, 2].SetActive(true);
                
                // Reading .material gives this renderer its own material instance, so the emission
                // color changes only this object. It requires the object to have a first child
                // with a MeshRenderer.
                Material material = toggles[i, 2].transform.GetChild(0).GetComponent<MeshRenderer>().material;
                material.EnableKeyword("_EMISSION");
                material.SetColor("_EmissionColor", Color.red);
            }
            else
            {

                toggles[i, 2].SetActive(false);
                toggles[i, 1].transform.SetParent(GameObject.FindGameObjectWithTag("Sub").transform, false);
                Material material = toggles[i, 2].transform.GetChild(0).GetComponent<MeshRenderer>().material;
                material.EnableKeyword("_EMISSION");
                material.SetColor("_EmissionColor", Color.black);
            }
                // Checked after the on/off branch, so when ChengeView is on every object is shown
                // even if its row toggle is off.
                if(GameObject.Find("ChengeView").GetComponent<Toggle>().isOn == true )
            {
                //AllView
                toggles[i, 2].SetActive(true);

            }



        }
    }

    /// <summary>
    /// Runs the same two-slot cycle as GraphMap.makeGraph on this component's own Ons, but clears
    /// the pair without writing any edge.
    /// </summary>
    void makeGraph()
    {


        int ret = getButton();
        if (Ons[0] == -1)
        {
            Ons[0] = ret;
            return;
        }
        if (Ons[1] == -1)
        {
            Ons[1] = ret;
            return;
        }
        if (Ons[0] != -1 && Ons[1] != -1)
        {
            Ons[0] = -1;
            Ons[1] = -1;
        }



    }

    /// <summary>
    /// Same lookup as GraphMap.getButton, bounded by togglenum instead of the matrix size.
    /// </summary>
    int getButton()
    {
        for(var i = 0; i < togglenum; i++)
        {
            if (toggles[i,1].transform.Find("anker").GetComponent<buttonOn>().state == true)
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Loads the "genb" prefab from a Resources folder and instantiates it. The caller then
    /// re-parents it into the list.
    /// </summary>
    GameObject Gentoggles()
    {
        //ToggleのゲームObject
        GameObject prop = Instantiate((GameObject)Resources.Load("genb"), new Vector3(5, 5, 0), Quaternion.identity);
        return prop;
    }

    GameObject GenContents()
    {

        GameObject prop = Instantiate((GameObject)Resources.Load("Contents"), new Vector3(5, 5, 0), Quaternion.identity);


        return prop;
    }

}
