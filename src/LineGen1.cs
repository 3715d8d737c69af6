/*
 * Draws curved lines between atlas objects for the selected graph toggle, once TESTOBJGEN reports
 * that its objects are loaded. Update keeps one GraphLines per toggle in graphLinesgroup and
 * creates a new one the first time a toggle is selected. Each GraphLines reads its adjacency
 * matrix from the ToggleGen component, indexed in the same order as TESTOBJGEN.AtlasObjs.
 * LineController instantiates a LineRenderer from the "Line" resource for each true cell on first
 * sight and reshapes it on later frames. Line ends are bounds centres from GetCenterPosition, and
 * interior points follow a quadratic curve raised by a fixed control offset.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class LineGen1 : MonoBehaviour
{
    /// <summary>
    /// Reads startkey and the AtlasObjs list from the TESTOBJGEN on the object named ObjGen at
    /// construction; startkey is a copied bool that is never refreshed, while Objs refers to the
    /// same list object.
    /// </summary>
    class ObjGen_Val
    {
        public bool startkey; // objgen 관련 bool
        public List<GameObject> Objs; //objgen이 로드한 오브젝트 타입이다.
        public ObjGen_Val()
        {
            startkey = GameObject.Find("ObjGen").GetComponent<TESTOBJGEN>().startkey;
            Objs = GameObject.Find("ObjGen").GetComponent<TESTOBJGEN>().AtlasObjs;
        }
    }

    /// <summary>
    /// Holds one toggle's lines. Graph is indexed like objGen_val.Objs, and Visited and Lines are
    /// sized Objs.Count by Objs.Count at construction, so a matrix larger than that in either
    /// dimension would index past them in LineController.
    /// </summary>
    class GraphLines {
        private bool[,] Graph; //그래프 배열이다.
        private ObjGen_Val objGen_val;
        private bool[,] Visited; //오브젝트들간의 라인 유무 체크
        private GameObject[,] Lines;//오브젝트들간의 라인
        /// <summary>
        /// Offset added to the midpoint of the two centres to bend each line upward; it is scaled
        /// by distance when considerDistance is set.
        /// </summary>
        private Vector3 controlPoint = new Vector3(0f, 2f, 0f);//컨트롤 포인트
        /// <summary>
        /// Interior sample count; at its default of 0, numPoints is 2 and each line is a straight
        /// segment between the two centres.
        /// </summary>
        private int middlePoints;//중간점들 개수
        /// <summary>
        /// Used only when considerDistance is true: centres 10 units apart give a distance of 0.2 *
        /// 10 = 2, so the control offset rises 4 units instead of 2.
        /// </summary>
        public float distanceEffect = 0.2f;//거리에 따른 컨트롤 포인트 변화값
        public bool considerDistance;//거리에 따른 컨트롤 포인트 변화 여부
        private Toggle selectedTo;//셀렉터블 토글
        private Color color;//라인 색깔

        /// <summary>
        /// selectedTo must not be null, because its transform is read here, and a LineColor
        /// component must exist beneath it to supply the colour.
        /// </summary>
        public GraphLines(bool[,] Graph, Toggle selectedTo) {
            this.Graph = Graph;
            this.selectedTo = selectedTo;
            this.color= selectedTo.transform.GetComponentInChildren<LineColor>().color;
            objGen_val = new ObjGen_Val();
            Visited = new bool[objGen_val.Objs.Count, objGen_val.Objs.Count];
            Lines = new GameObject[objGen_val.Objs.Count, objGen_val.Objs.Count];
        }

        //토글 타입에 대한 getter
        public Toggle GetselectedTo
        {
            get
            {
                return selectedTo;
            }
        }

        //그래프 갱신
        public void GraphUpdate() {
            // Swaps in the matrix of the ToggleGen entry whose toggle is this one, so edits made
            // there show up on the next LineController call; such an entry must exist, since Find
            // returns null otherwise.
            this.Graph = GameObject.Find("ToggleGen").GetComponent<ToggleGen>().Graphs.Find(g => g.GetselectedTo == selectedTo).GetGraph;

        }
        //선 컨트롤러
        public void LineController() {
            // Scans every cell. A true cell gets its line created once and marked in Visited, and
            // is reshaped on later calls; a cell that turns false is skipped, so its line stays
            // where it was last drawn. A symmetric matrix yields two overlapping lines, one per
            // direction.
            for (int i = 0; i < Graph.GetLength(0); i++)
            {
                for (int j = 0; j < Graph.GetLength(1); j++)
                {
                    if (Graph[i, j] == true)
                    {
                        GameObject target1 = objGen_val.Objs[i];
                        GameObject target2 = objGen_val.Objs[j];
                        Transform trans1 = target1.transform;
                        Transform trans2 = target2.transform;
                        if (Visited[i, j] == false)
                        {
                            Lines[i, j] = LineGenerator(trans1, trans2);
                            Visited[i, j] = true;
                            // The endpoint meshes are tinted only when the line is first created.
                            // GetChild(0) requires each atlas object to have a first child with a
                            // MeshRenderer.
                            target1.transform.GetChild(0).GetComponent<MeshRenderer>().material.color = color;
                            target2.transform.GetChild(0).GetComponent<MeshRenderer>().material.color = color;
                        }
                        else
                        {
                            LinesUpdate(Lines[i, j], trans1, trans2);
                        }

                    }
                }
            }
        }
        /// <summary>
        /// Repeats LineGenerator's geometry on an existing line so it follows moving objects; both
        /// methods must be changed together to keep the curve the same.
        /// </summary>
        private void LinesUpdate(GameObject Line, Transform trans1, Transform trans2)//선 갱신
        {
            LineRenderer lineRenderer = Line.GetComponent<LineRenderer>();
            float distance = 1;//기본값
            if (considerDistance)
            {
                distance = (GetCenterPosition(trans1) - GetCenterPosition(trans2)).magnitude * distanceEffect;
            }
            // The control point is the midpoint plus offset times distance; centres (0,0,0) and
            // (4,0,0) with distance 1 give (2,2,0).
            Vector3 controlPoint = (GetCenterPosition(trans1) + GetCenterPosition(trans2)) / 2f + this.controlPoint * distance;
            int numPoints = middlePoints + 2;


            //꼭짓점(중간 점 등..) 위치 계산
            lineRenderer.positionCount = numPoints;
            lineRenderer.SetPosition(0, GetCenterPosition(trans1));
            for (int i = 1; i <= middlePoints; i++)
            {
                // t is spaced evenly over the interior: middlePoints 3 gives numPoints 5 and t =
                // 0.25, 0.5 and 0.75. The two ends are set directly at indices 0 and numPoints -
                // 1.
                float t = (float)i / (numPoints - 1);
                Vector3 point = SampleCurve(GetCenterPosition(trans1), GetCenterPosition(trans2), controlPoint, t);
                lineRenderer.SetPosition(i, point);
            }
            lineRenderer.SetPosition(numPoints - 1, GetCenterPosition(trans2));

        }

        private GameObject LineGenerator(Transform trans1, Transform trans2)
        {
            // Requires a prefab named Line in a Resources folder with a LineRenderer. Setting
            // material.color uses the renderer's own material instance, so each graph's lines can
            // keep their own colour.
            GameObject Line = (GameObject)Instantiate(Resources.Load("Line"), Vector3.zero, Quaternion.identity);
            LineRenderer lineRenderer = Line.GetComponent<LineRenderer>();
            lineRenderer.material.color = color;
            float distance = 1;//기본값
            if (considerDistance) {
                distance = (GetCenterPosition(trans1) - GetCenterPosition(trans2)).magnitude * distanceEffect;
            }
            Vector3 controlPoint = (GetCenterPosition(trans1) + GetCenterPosition(trans2)) / 2f + this.controlPoint * distance;
            int numPoints = middlePoints + 2;

        
            //꼭짓점(중간 점 등..) 위치 계산
            lineRenderer.positionCount = numPoints;
            lineRenderer.SetPosition(0, GetCenterPosition(trans1));
            for (int i = 1; i <= middlePoints; i++)
            {
                float t = (float)i / (numPoints - 1);
                Vector3 point = SampleCurve(GetCenterPosition(trans1), GetCenterPosition(trans2), controlPoint, t);
                lineRenderer.SetPosition(i, point);
            }
            lineRenderer.SetPosition(numPoints - 1, GetCenterPosition(trans2));

            return Line;
        }

        /// <summary>
        /// Evaluates a quadratic Bezier curve by repeated lerps. With start (0,0,0), control
        /// (2,2,0) and end (4,0,0) at t = 0.5, m1 is (1,1,0), m2 is (3,1,0), and the result is
        /// (2,1,0).
        /// </summary>
        private Vector3 SampleCurve(Vector3 start, Vector3 end, Vector3 control, float t)//곡선의 점 생성
        {
            Vector3 m1, m2, result;

            m1 = Vector3.Lerp(start, control, t);
            m2 = Vector3.Lerp(control, end, t);
            result = Vector3.Lerp(m1, m2, t);

            return result;
        }

        //타겟의 중간 위치
        public static Vector3 GetCenterPosition(Transform target)//중간위치가 이렇게 가는 이유는 객체의 범위와 중간치가 다를수도 있어서 이렇게 하는 것임.
        {
            // 대상으로부터 Collider 컴포넌트 모두 찾기
            Collider[] colliders = target.GetComponentsInChildren<Collider>(true);
            // The true argument includes inactive descendants, so disabled parts still widen the
            // box.
            Renderer[] renderers = target.GetComponentsInChildren<Renderer>(true);
            // 콜라이더나 렌더러가 하나도 없으면 기본 위치 반환
            if (colliders.Length == 0 && renderers.Length == 0)
                return target.position;

            // min and max start at zero but are overwritten by the first bounds found, so the
            // origin never enters the box.
            bool hasBound = false; // 체크용 변수
            Vector3 min = Vector3.zero;
            Vector3 max = Vector3.zero;

            // 콜라이더 크기 연산
            for (int i = 0; i < colliders.Length; i++)
            {
                // 콜라이더 크기
                Bounds bounds = colliders[i].bounds;
                Vector3 center = bounds.center;
                // Each box corner is the centre plus or minus half the size on each axis.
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
                    // Widens the box axis by axis until it encloses these bounds.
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
                // Renderer bounds join the same box as the colliders, so the result is the world
                // centre of their union: a collider spanning x 0..2 and a renderer spanning x 1..6
                // give x = 3.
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

    private ObjGen_Val objGen_val;
    private GraphLines graphLines;
    //메인 gragh List
    private List<GraphLines> graphLinesgroup = new List<GraphLines>();
    /// <summary>
    /// Counts frames since startkey became true; only the first of them seeds the group.
    /// </summary>
    int loopcount;
    void Start()
    {
       


    }
    /// <summary>
    /// Polls TESTOBJGEN every frame and does nothing until its startkey is set.
    /// </summary>
    void Update()
    {
        if (GameObject.Find("ObjGen").GetComponent<TESTOBJGEN>().startkey)//objects들이 전부 로드되었을때 시작
        {
            if (loopcount == 0)
            {
                // Pairs the first ToggleGen graph with whichever toggle is active, which may
                // belong to a different graph; GraphUpdate later replaces the matrix with the one
                // that matches the toggle. An active toggle is needed here, because the
                // constructor reads its transform.
                graphLinesgroup.Add(new GraphLines(GameObject.Find("ToggleGen").GetComponent<ToggleGen>().Graphs.FirstOrDefault().GetGraph,
                    GameObject.FindGameObjectWithTag("SelectGraphs").GetComponent<ToggleGroup>().ActiveToggles().FirstOrDefault())
                    );
            }
            loopcount++;

            // Only the first active toggle in the SelectGraphs group counts as the selection.
            Toggle Selected_T = GameObject.FindGameObjectWithTag("SelectGraphs").GetComponent<ToggleGroup>().ActiveToggles().FirstOrDefault();
            //선택된 토글과 graph리스트의 토글 체크
            bool newT=true;
            // The group entry for the selected toggle refreshes its matrix and lines; newT stays
            // true when no entry matches.
            foreach (var gL in graphLinesgroup)
            {
                if (gL.GetselectedTo == Selected_T) { newT = false; gL.GraphUpdate(); gL.LineController(); }
            }
            //graph리스트에 포함되지 않은 토글이 선택 되었다면,
            if (newT) {
                Debug.Log("newT");
                // Creates a GraphLines for each ToggleGen entry whose toggle is the selected one,
                // and adds it so later frames find it in the loop above.
                foreach (var t in GameObject.Find("ToggleGen").GetComponent<ToggleGen>().Graphs)
                {
                    // Logs each entry's toggle label; every toggle needs a Text component beneath
                    // it.
                    Debug.Log(t.GetselectedTo.GetComponentInChildren<Text>().text);
                    if (t.GetselectedTo == Selected_T)
                    {
                        //toggle과 graph에 매칭해서 graphlines 생성
                        Debug.Log("aa");
                        GraphLines gL = new GraphLines(t.GetGraph, Selected_T);
                        gL.GraphUpdate();
                        gL.LineController();
                        graphLinesgroup.Add(gL);
                    }
                }
            }
            //매프레임 graph리스트에 있는 모든 toggle에 대한 라인 갱신
            foreach (var gL in graphLinesgroup) {
                // Every stored group redraws each frame, so the lines of earlier selections keep
                // following their objects; the selected group therefore runs LineController twice
                // in this frame.
                gL.LineController();
            }




        }
        
    }

}
