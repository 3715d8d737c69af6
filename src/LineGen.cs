/*
 * Draws 3D LineRenderer edges between the objects of TESTOBJGEN's AtlasObjs, one GraphLines per
 * graph toggle. After startkey is set, Update refreshes the active toggle's adjacency matrix from
 * ToggleGen, or creates a GraphLines for a toggle not seen before, then runs LineController for
 * every graph. LineController creates a line the first time an edge appears and repositions it
 * afterwards. Update finally counts, for each ordered pair of objects, the graphs containing that
 * edge and writes a lane index and count into each graph's Linedistance. LinesUpdate and moveImage
 * use these values to push overlapping edges apart.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using UnityEngine.EventSystems;

public class LineGen : MonoBehaviour
{
    /// <summary>
    /// Public because moveImage and ImageController look up entries here by toggle.
    /// </summary>
    public  List<GraphLines> graphLinesgroup =new List<GraphLines>();
    private ObjGen_Val objval;
    private int loopcount =0;

    /// <summary>
    /// Captures TESTOBJGEN's startkey and AtlasObjs list when constructed; GraphLines sizes its
    /// arrays from Objs.Count at that moment.
    /// </summary>
    private class ObjGen_Val
    {
        public ObjGen_Val()
        {
            this.startkey = GameObject.Find("ObjGen").GetComponent<TESTOBJGEN>().startkey;
            this.Objs = GameObject.Find("ObjGen").GetComponent<TESTOBJGEN>().AtlasObjs;
        }

        public bool startkey;
        public List<GameObject> Objs;

    }

    public class GraphLines
    {
         /// <summary>
         /// Graph[i,j] true means an edge from object i to object j, both indices into
         /// objGen_val.Objs.
         /// </summary>
         private  bool[,] Graph;

         private ObjGen_Val objGen_val;

         /// <summary>
         /// Set once a pair's line has been created, so each pair instantiates at most one line
         /// object.
         /// </summary>
         private bool[,] Visited;

         private GameObject[,] Lines;

         /// <summary>
         /// [i,j,0] is this graph's lane index for the pair and [i,j,1] the number of graphs
         /// sharing it.
         /// </summary>
         private int[,,] Linedistance;
         private int middlePoints;
         private Toggle selectedTo;
         private Color color;
         public float distanceEffect = 0.2f;
         private Vector3 controlPoint = new Vector3(0,2,0);
        public GraphLines(bool[,] Graph,Toggle selectedTo)
        {
            this.Graph=Graph;
            this.selectedTo =selectedTo;
            // The colour is read once here; later changes to the toggle's LineColor do not
            // recolour existing lines.
            this.color =selectedTo.transform.GetComponentInChildren<LineColor>().color;
            objGen_val = new ObjGen_Val();
            Visited = new bool[objGen_val.Objs.Count,objGen_val.Objs.Count];
            Lines = new GameObject[objGen_val.Objs.Count,objGen_val.Objs.Count];

            Linedistance=new int[objGen_val.Objs.Count,objGen_val.Objs.Count,2];
            for(int i=0;i<Linedistance.GetLength(0);i++)
            {
                for(int j=0;j<Linedistance.GetLength(1);j++)
                {
                    for(int k=0;k<2;k++)
                    {
                        // Setting each cell to k gives every pair lane 0 of 1, which means zero
                        // sideways offset until LineGen.Update assigns shared lanes.
                        Linedistance[i,j,k] =k;
                    }
                }
            }

        }

        public bool[,] GetGraph{
            get{return Graph;}
        }
        public Toggle GetselectedTo
        {
            get{return selectedTo;}
        }

        public void GraphUpdate()
        {
            // Replaces Graph with ToggleGen's current matrix for the same toggle.
            Graph = GameObject.Find("ToggleGen").GetComponent<ToggleGen>().Graphs.Find(g=>g.GetselectedTo == selectedTo).GetGraph;
        }

        /// <summary>
        /// Walks every true edge: the first time it creates the line and colours both endpoint
        /// objects; on later calls it moves the existing line. Edges that become false keep their
        /// line object.
        /// </summary>
        public void LineController()
        {
            for(int i =0;i<Graph.GetLength(0);i++)
            {
                for(int j=0;j<Graph.GetLength(1);j++)
                {
                    if(Graph[i,j])
                    {

                        GameObject sta = objGen_val.Objs[i];
                        GameObject end = objGen_val.Objs[j];
                        
                        Transform startTrans = sta.transform;
                        Transform endTrans = end.transform;

                        if(!Visited[i,j])
                        {
                            Lines[i,j] = LineGenerator(startTrans,endTrans);
                            Visited[i,j] =true;
                            // Each endpoint's first child needs a MeshRenderer; .material gives
                            // that renderer its own material instance.
                            sta.transform.GetChild(0).GetComponent<MeshRenderer>().material.color = color;
                            end.transform.GetChild(0).GetComponent<MeshRenderer>().material.color = color;
                           
                        }
                        else
                        {
                            LinesUpdate(Lines[i,j],startTrans,endTrans,Linedistance[i,j,0],Linedistance[i,j,1]);
                        }
                    }
                }
            }
        }

        public int[,,] GetLinedistance
        {
            get{return Linedistance;}
        }

        void LinesUpdate(GameObject Line,Transform trans1,Transform trans2,int distance=0,int num =1)
        {
            // 両端の座標
            Vector3 startPos = GetCenterPosition(trans1);
            Vector3 endPos = GetCenterPosition(trans2);
            // trans2 or one of its children must have a BoxCollider.
            Vector3[] endVertices = GetBoxCollideVertices(trans2.GetComponentInChildren<BoxCollider>());

            // Vertices 3 and 7 are diagonally opposite corners of the end box. Their cross
            // product, taken from startPos, gives a direction perpendicular to the plane through
            // the start and those corners, scaled to length 0.1.
            Vector3 corner=  endVertices[3];
            Vector3 oppositeCorner = endVertices[7];
            Vector3 move = corner-startPos;
            Vector3 move2= oppositeCorner-startPos;
            Vector3 move3 = Vector3.Cross(move,move2).normalized*0.1f;

               float offset;
            // Same alternating lane mapping as in moveImage, with integer division done before the
            // float store: distance 2 gives -1, distance 3 gives 2.
            if(distance%2==0)
            {
                offset=-distance/2;
            }
            else
            {
                offset=(distance+1)/2;
            }
            // Both ends move by the same vector, so the shifted line stays parallel to the
            // centre-to-centre line.
            Vector3 pos = startPos + (move3*offset);
            Vector3 pos2 = endPos + (move3*offset);
            LineRenderer line = Line.GetComponent<LineRenderer>();
            Vector3[] Array ={pos,pos2};
            line.SetPositions(Array);

        }

        GameObject LineGenerator(Transform trans1,Transform trans2)
        {
            GameObject Prefab = (GameObject)Resources.Load("Line");
            GameObject newLine = Instantiate(Prefab,Vector3.zero,Quaternion.identity);
            var line = newLine.GetComponent<LineRenderer>();
            // Accessing .material gives each line its own material, so colouring one graph does
            // not recolour another.
            line.material.color = color;
            
            
            // The first frame uses unshifted centres; the lane offset appears once LinesUpdate
            // runs on later calls.
            Vector3[] Array ={GetCenterPosition(trans1),GetCenterPosition(trans2)};
            line.SetPositions(Array);

            return newLine;
        }

        /// <summary>
        /// Returns the centre of the combined world bounds of all colliders and renderers on target
        /// and its children, inactive ones included. For example, boxes of size 2 centred at
        /// (0,0,0) and (4,0,0) give min (-1,-1,-1), max (5,1,1) and centre (2,0,0).
        /// </summary>
        public static Vector3 GetCenterPosition(Transform target)
        {
            // 子オブジェクトを含む全ての Collider、Renderer のコンポーネントを取得する
            Collider[] childColliders = target.GetComponentsInChildren<Collider>(true);
            Renderer[] childRenderers = target.GetComponentsInChildren<Renderer>(true);

            // Collider も Renderer もアタッチされていないオブジェクトは、位置情報を返す
            if (childColliders.Length == 0 && childRenderers.Length == 0)
            {
                return target.position;
            }

            // GC.Alloc を避けるため、ローカル変数を作る
            bool initialized = false;
            Vector3 minPosition = Vector3.zero;
            Vector3 maxPosition = Vector3.zero;

            // Collider から大体の最小値、最大値を割り出す
            for (int i = 0; i < childColliders.Length; ++i)
            {
                Bounds bounds = childColliders[i].bounds;
                Vector3 center = bounds.center;
                Vector3 half = bounds.size / 2f;

                // The first bounds seen initialise min and max. The flag is shared by both loops,
                // so renderer bounds extend collider bounds rather than restarting them.
                if (initialized == false)
                {
                    minPosition.x = center.x - half.x;
                    minPosition.y = center.y - half.y;
                    minPosition.z = center.z - half.z;

                    maxPosition.x = center.x + half.x;
                    maxPosition.y = center.y + half.y;
                    maxPosition.z = center.z + half.z;

                    initialized = true;
                }
                else
                {
                    minPosition.x = (minPosition.x <= (center.x - half.x)) ? minPosition.x : (center.x - half.x);
                    minPosition.y = (minPosition.y <= (center.y - half.y)) ? minPosition.y : (center.y - half.y);
                    minPosition.z = (minPosition.z <= (center.z - half.z)) ? minPosition.z : (center.z - half.z);

                    maxPosition.x = (maxPosition.x >= (center.x + half.x)) ? maxPosition.x : (center.x + half.x);
                    maxPosition.y = (maxPosition.y >= (center.y + half.y)) ? maxPosition.y : (center.y + half.y);
                    maxPosition.z = (maxPosition.z >= (center.z + half.z)) ? maxPosition.z : (center.z + half.z);
                }
            }

            // Renderer からも大体の最小値、最大値を割り出す
            for (int i = 0; i < childRenderers.Length; ++i)
            {
                Bounds bounds = childRenderers[i].bounds;
                Vector3 center = bounds.center;
                Vector3 half = bounds.size / 2f;

                if (initialized == false)
                {
                    minPosition.x = center.x - half.x;
                    minPosition.y = center.y - half.y;
                    minPosition.z = center.z - half.z;

                    maxPosition.x = center.x + half.x;
                    maxPosition.y = center.y + half.y;
                    maxPosition.z = center.z + half.z;

                    initialized = true;
                }
                else
                {
                    minPosition.x = (minPosition.x <= (center.x - half.x)) ? minPosition.x : (center.x - half.x);
                    minPosition.y = (minPosition.y <= (center.y - half.y)) ? minPosition.y : (center.y - half.y);
                    minPosition.z = (minPosition.z <= (center.z - half.z)) ? minPosition.z : (center.z - half.z);

                    maxPosition.x = (maxPosition.x >= (center.x + half.x)) ? maxPosition.x : (center.x + half.x);
                    maxPosition.y = (maxPosition.y >= (center.y + half.y)) ? maxPosition.y : (center.y + half.y);
                    maxPosition.z = (maxPosition.z >= (center.z + half.z)) ? maxPosition.z : (center.z + half.z);
                }
            }

            // 最小値と最大値から、大体の中央を求める
            return (minPosition + maxPosition) / 2f;
        }

        /// <summary>
        /// Returns the eight world-space corners of a box collider, including its rotation and
        /// lossy scale. The first four lie on the +z face and the last four are their reflections
        /// through the centre.
        /// </summary>
        public static Vector3[] GetBoxCollideVertices(BoxCollider Col)
        {
            var t = Col.transform;
            var lossyScale = t.lossyScale;
            lossyScale.x *= Col.size.x;
            lossyScale.y *= Col.size.y;
            lossyScale.z *= Col.size.z;
            // Halves the scaled size to get half-extents along each local axis.
            lossyScale *= 0.5f;
            var p = t.TransformPoint(Col.center);
            var x = t.right * lossyScale.x;
            var y = t.up * lossyScale.y;
            var z = t.forward * lossyScale.z;
            var x1 = (-x) + y + z;
            var x2 = x + y + z;
            var x3 = x + (-y) + z;
            var x4 = (-x) + (-y) + z;
            return new[] { p + x1, p + x2, p + x3, p + x4, p - x1, p - x2, p - x3, p - x4 };
        }
    }

    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Nothing is drawn until TESTOBJGEN sets startkey.
        if(GameObject.Find("ObjGen").GetComponent<TESTOBJGEN>().startkey)
        {
            // On the first active frame, snapshots the objects and seeds the group with
            // ToggleGen's first graph, paired with the currently active toggle.
            if(loopcount==0)
            {
                objval = new ObjGen_Val();
                graphLinesgroup.Add(new GraphLines(GameObject.Find("ToggleGen").GetComponent<ToggleGen>().Graphs.FirstOrDefault().GetGraph,GameObject.FindGameObjectWithTag("SelectGraphs").GetComponent<ToggleGroup>().ActiveToggles().FirstOrDefault()));
            }
            loopcount++;

            // newT stays true when no GraphLines exists yet for the active toggle; a new one is
            // then built from the ToggleGen graph with that toggle.
            Toggle thisToggle=GameObject.FindGameObjectWithTag("SelectGraphs").GetComponent<ToggleGroup>().ActiveToggles().FirstOrDefault();
            bool newT = true;
            foreach(GraphLines gr in graphLinesgroup)
            {
                if(gr.GetselectedTo == thisToggle)
                {
                    newT =false;
                    gr.GraphUpdate();
                    // Only the active graph refetches its matrix; the loop further down redraws
                    // all graphs, inactive ones with their last fetched matrix.
                    gr.LineController();     
                }

            }

            if(newT)
            {
               Debug.Log("newT");
                foreach(ToggleGen.GraphMap gr in GameObject.Find("ToggleGen").GetComponent<ToggleGen>().Graphs)
                {
                    Debug.Log(gr.GetselectedTo.GetComponentInChildren<Text>().text);
                    if(gr.GetselectedTo == thisToggle)
                    {
                        Debug.Log("aa");
                        GraphLines GrLine =new GraphLines(gr.GetGraph,thisToggle);
                        GrLine.GraphUpdate();
                        GrLine.LineController();

                        graphLinesgroup.Add(GrLine);
                        
                    }
                }
            }

            foreach(GraphLines graphLines in graphLinesgroup)
            {
                graphLines.LineController();
            }

            // dist[i,j] collects every graph containing edge i→j, in graphLinesgroup order.
            List<GraphLines>[,] dist = new List<GraphLines>[objval.Objs.Count,objval.Objs.Count];
            for(int i=0;i<dist.GetLength(0);i++)
            {
                for(int j=0;j<dist.GetLength(1);j++)
                {
                    dist[i,j] = new List<GraphLines>();
                }
            }
            for(int i=0;i<dist.GetLength(0);i++)
            {
                for(int j=0;j<dist.GetLength(1);j++)
                {
                    foreach(GraphLines Gr in graphLinesgroup)
                    {
                        // Each graph's matrix must be at least Objs.Count square, or this indexing
                        // throws.
                        if(Gr.GetGraph[i,j])
                        {
                            dist[i,j].Add(Gr);
                        }
                    }
                }
            }

            for(int i=0;i<dist.GetLength(0);i++)
            {
                for(int j=0;j<dist.GetLength(1);j++)
                {
                    // Lanes are rewritten only for pairs shared by more than one graph; for
                    // example, three graphs on one pair get lanes 0, 1 and 2 with count 3, which
                    // gives offsets 0, 1 and -1.
                    if(dist[i,j].Count>1)
                    {
                        int count =0;
                        foreach(GraphLines Gr in dist[i,j])
                        {
                            Gr.GetLinedistance[i,j,0] = count;
                            Gr.GetLinedistance[i,j,1] = dist[i,j].Count;
                            count++;
                        }
                    }
                }
            }
        }       
    }
}
