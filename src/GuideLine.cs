/*
 * Provides the canvas UI behaviours for the guide-line editor: dragging elements, spawning
 * coloured guide-line images from a button, colouring graph toggles, stretching an image as a line
 * segment, and adding new graph toggles. The members find their collaborators each time by scene
 * name or tag ("Canvas", "ToggleGen", "LineGen", "SelectGraphs"), so those objects must exist in
 * the scene. moveImage follows the pointer until ToggleGen's Ons pair is set. It then snaps
 * between two anchor buttons and shifts sideways by the lane index and count that LineGen stores
 * for the active graph toggle.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Linq;

/// <summary>
/// Moves this UI element to the pointer while it is dragged, working in canvas-local coordinates.
/// </summary>
public class DragDrop : MonoBehaviour, IDragHandler
{
    public Canvas canvas;
    public Vector2 MousePos;
    public RectTransform canvasRect;
    public RectTransform recttransform;
    private void Start()
    {
        // OnDrag depends on canvas, canvasRect and recttransform all being set here.
        canvas = GameObject.Find("Canvas").GetComponent<Canvas>();
        canvasRect = canvas.GetComponent<RectTransform>();
        recttransform =this.gameObject.GetComponent<RectTransform>();
    }

    //ドラッグ中
    public void OnDrag(PointerEventData eventData)
    {
        // Reads Input.mousePosition rather than eventData.position; canvas.worldCamera is null for
        // a screen-space overlay canvas, which the utility treats as plain screen space.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(canvasRect, Input.mousePosition, canvas.worldCamera, out MousePos);
        recttransform.anchoredPosition=new Vector2(MousePos.x,MousePos.y);
        // worldPositionStays is false, so the anchoredPosition computed in canvas space is kept
        // after the element becomes a direct child of the canvas.
        recttransform.SetParent(canvas.transform, false);
    }
}

/// <summary>
/// On pointer down, spawns a GuideLine prefab at this button's position, coloured like the active
/// graph toggle, but only while ToggleGen's Ons[0] is -1.
/// </summary>
public class GenIm : MonoBehaviour , IPointerDownHandler
{
    public Canvas canvas;
    public Vector2 ankerPos;
    public RectTransform canvasRect;
    public Button button;

    // Start is called before the first frame update
    void Start()
    {
        // Genim uses this button's position as the spawn point.
        button = GetComponent<Button>();
    }

    // Update is called once per frame
    void Update()
    {
       
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // Once Ons[0] holds any value other than -1, presses spawn nothing.
        if(GameObject.Find("ToggleGen").GetComponent<ToggleGen>().Ons[0]==-1)
        {
            Genim();
        }

        
    }
    public void Genim()
    {
        // Uses the first active toggle of the SelectGraphs ToggleGroup; if none is active,
        // FirstOrDefault returns null and reading its transform throws.
        var color = GameObject.FindGameObjectWithTag("SelectGraphs").GetComponent<ToggleGroup>().ActiveToggles().FirstOrDefault().transform.GetComponentInChildren<LineColor>().color;

                    
                    canvas = GameObject.Find("Canvas").GetComponent<Canvas>();
                    canvasRect = canvas.GetComponent<RectTransform>();
                    GameObject Prefab = (GameObject)Resources.Load("GuideLine");
                    // The world position given here is replaced below once the line is placed on
                    // the canvas.
                    GameObject newGuideLine = Instantiate(Prefab,new Vector3(5, 5, 0), Quaternion.identity);
                    newGuideLine.GetComponent<Image>().color = color;
                    // Converts the button's position into canvas-local coordinates so the new line
                    // starts at the button.
                    RectTransformUtility.ScreenPointToLocalPointInRectangle(canvasRect, button.transform.position, canvas.worldCamera, out ankerPos);
                    newGuideLine.GetComponent<RectTransform>().anchoredPosition=new Vector2(ankerPos.x,ankerPos.y);
                    // As in DragDrop, parenting without keeping world position leaves the
                    // canvas-local anchoredPosition in effect.
                    newGuideLine.transform.SetParent(canvas.transform, false);
    }
}

/// <summary>
/// Holds a graph colour and paints the parent's Background image once and its Checkmark image every
/// frame.
/// </summary>
public class LineColor : MonoBehaviour
{
    public Color color;
    // Start is called before the first frame update
    void Start()
    {
        // Requires the parent to have a child named Background with an Image. A colour assigned
        // right after Instantiate, as SelectGraph does, is set before Start runs and so is picked
        // up here.
        gameObject.transform.parent.Find("Background").gameObject.GetComponent<Image>().color = color;
    }

    // Update is called once per frame
    void Update()
    {
        // Reapplied every frame, so later changes to color reach the checkmark, while Background
        // keeps the colour it got in Start.
        gameObject.transform.parent.Find("Background").Find("Checkmark").gameObject.GetComponent<Image>().color = color;
    }

    
}

public class Togglestate : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}

/// <summary>
/// Exposes a press flag that is true only from an OnPointerDown until this component's next Update
/// resets it.
/// </summary>
public class buttonOn : MonoBehaviour , IPointerDownHandler
{
    public bool state;
    /// <summary>
    /// UP and DOWN are just names for false and true.
    /// </summary>
    private bool UP=false;
    private bool DOWN=true;

    void Start()
    {
        this.state=UP;
    }

    // Update is called once per frame
    void Update()
    {
        this.state=UP;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        this.state=DOWN;
    }
}

/// <summary>
/// Draws this RectTransform as a 10-wide line segment. It first stretches from its own position
/// toward the pointer, then runs between two anchor buttons chosen through ToggleGen, shifted
/// sideways so parallel lines do not overlap.
/// </summary>
public class moveImage : MonoBehaviour
{
    public Vector2 Startpos;
    public Vector2 endpos;
    public Vector2 ankerPos;
    RectTransform rectTransform;
    public Canvas canvas;

    public RectTransform canvasRect;
    public Vector2 MousePos;
    public Toggle selectedTo;
    /// <summary>
    /// state is POINTER (0) while following the mouse and OTHER (1) once endpoints are fixed.
    /// </summary>
    private int POINTER =0;
    private int OTHER=1;
    private int state;
    /// <summary>
    /// Because StateChange acts only while time is 0, ThisPlace and selectedTo are captured once
    /// and never retargeted.
    /// </summary>
    private int time=0;
    /// <summary>
    /// The two indices copied from Ons; they pick rows of ToggleGen.toggles and the [i,j] cell of
    /// LineGen's distance table.
    /// </summary>
    private int[] ThisPlace =new int[2];
    public int dist;
    public int num;
    

    void Start()
    {
        this.state=POINTER;
        rectTransform= this.gameObject.GetComponent<RectTransform>();
        // Initial 10x10 size, replaced by the first stretch.
        rectTransform.sizeDelta = new Vector2(10,10);
        canvas = GameObject.Find("Canvas").GetComponent<Canvas>();
        canvasRect = canvas.GetComponent<RectTransform>();
        Startpos = new Vector2(GetComponent<RectTransform>().localPosition.x, GetComponent<RectTransform>().localPosition.y);
     
    }

    // Update is called once per frame
    void Update()
    {
        // Runs first so the frame in which both Ons entries become set already draws in OTHER
        // mode.
        StateChange();
        
        if(this.state==POINTER)
        {
            FollowPointer();
        }
        else if(this.state ==OTHER)
        {
            // If no LineGen entry matches the captured toggle, dist and num keep their previous
            // values, initially 0, which gives zero offset.
            foreach(LineGen.GraphLines li in GameObject.Find("LineGen").GetComponent<LineGen>().graphLinesgroup)
            {
                if(li.GetselectedTo == selectedTo)
                {
                    // Cell [i,j,0] is this graph's lane index and [i,j,1] the number of graphs
                    // sharing the pair; LineGen starts them at 0 and 1.
                    dist =li.GetLinedistance[ThisPlace[0],ThisPlace[1],0];
                    num = li.GetLinedistance[ThisPlace[0],ThisPlace[1],1];
                    break;
                }
            }

            FollowOther(dist,num);
        }
    }

    void StateChange()
    {
       int[] ons = GameObject.Find("ToggleGen").GetComponent<ToggleGen>().Ons;
       // Switches only when both entries differ from -1 and only on the first such frame.
       if(ons[0]!=-1&&ons[1]!=-1&&time==0)
       {
        ThisPlace[0]=ons[0];
        ThisPlace[1]=ons[1];
        // Captures the graph toggle active at switch time, so later toggle changes do not move
        // this line to another graph.
        selectedTo = GameObject.FindGameObjectWithTag("SelectGraphs").GetComponent<ToggleGroup>().ActiveToggles().FirstOrDefault();
        this.state=OTHER;
        time++;
       }
    }

    void FollowPointer()
    {
        // The start is the image's current local position; only size and rotation change in this
        // mode, never position.
        Startpos = new Vector2(GetComponent<RectTransform>().localPosition.x, GetComponent<RectTransform>().localPosition.y);
        RectTransformUtility.ScreenPointToLocalPointInRectangle(canvasRect, Input.mousePosition, canvas.worldCamera, out MousePos);
        endpos = MousePos;
        float dist = Vector2.Distance(Startpos,endpos);
        float angle = GetAngle(Startpos,endpos);
        // Length is the start-to-pointer distance minus 1. Rotating by angle-90 turns the image's
        // y axis toward the pointer: a pointer straight to the right gives angle 0 and a rotation
        // of -90.
        rectTransform.sizeDelta = new Vector2(10,dist-1);
        rectTransform.rotation = Quaternion.Euler(0,0,angle-90);
    }

    void FollowOther(int dist=0,int num =1)
    {
        // The endpoints are the children named "anker" in column 1 of ToggleGen.toggles, for the
        // two captured indices.
        Button startAnker =GameObject.Find("ToggleGen").GetComponent<ToggleGen>().toggles[ThisPlace[0],1].transform.Find("anker").GetComponent<Button>();
        RectTransformUtility.ScreenPointToLocalPointInRectangle(canvasRect, startAnker.transform.position, canvas.worldCamera, out Startpos);
        Button endAnker = GameObject.Find("ToggleGen").GetComponent<ToggleGen>().toggles[ThisPlace[1],1].transform.Find("anker").GetComponent<Button>();
        RectTransformUtility.ScreenPointToLocalPointInRectangle(canvasRect, endAnker.transform.position, canvas.worldCamera, out MousePos);
        endpos = MousePos;
        
        Vector2 move = endpos-Startpos;
        // move rotated 90 degrees counter-clockwise, giving the sideways direction for the lane
        // shift.
        Vector2 move2 = new Vector2(-move.y,move.x);
        Vector3.Normalize(move2);

        // Turns the lane index into alternating signed steps with integer division: 0→0, 1→1,
        // 2→-1, 3→2, 4→-2, so shared lines spread to both sides.
        if(dist%2==0)
        {
            dist=-dist/2;
        }
        else
        {
            dist=(dist+1)/2;
        }
        float distEffect = 0.1f;

        // Both ends move by the same vector, so the segment stays parallel. For example, move
        // (100,0) at lane index 2 gives move2 (0,100), step -1, and a shift of (0,-10).
        Vector2 pos = Startpos + (move2 * dist*distEffect);
        Vector2 pos2 = endpos + (move2 * dist*distEffect);
        Startpos = pos;
        endpos = pos2;

        float dists = Vector2.Distance(Startpos,endpos);
        float angle = GetAngle(Startpos,endpos);
        
        // Only this mode sets the position; the segment is anchored at the shifted start point.
        gameObject.GetComponent<RectTransform>().anchoredPosition =Startpos;

        rectTransform.sizeDelta = new Vector2(10,dists-1);
        rectTransform.rotation = Quaternion.Euler(0,0,angle-90);

    }

    /// <summary>
    /// Returns the direction from start to target in degrees, between -180 and 180,
    /// counter-clockwise from +x.
    /// </summary>
    float GetAngle(Vector2 start, Vector2 target) 
    {
         Vector2 dt= target - start;
         float rad = Mathf.Atan2(dt.y, dt.x);
         float degree = rad * Mathf.Rad2Deg;
         return degree;
    }

}

/// <summary>
/// Same drag as DragDrop, but it moves this object's parent, so a child handle drags its whole
/// container.
/// </summary>
public class parentDragDrop : MonoBehaviour, IDragHandler
{
    public Canvas canvas;
    public Vector2 MousePos;
    public RectTransform canvasRect;
    public RectTransform recttransform;
    private void Start()
    {
        canvas = GameObject.Find("Canvas").GetComponent<Canvas>();
        canvasRect = canvas.GetComponent<RectTransform>();
        // Requires this object to have a parent with a RectTransform.
        recttransform =this.gameObject.transform.parent.GetComponent<RectTransform>();
    }

    //ドラッグ中
    public void OnDrag(PointerEventData eventData)
    {
        RectTransformUtility.ScreenPointToLocalPointInRectangle(canvasRect, Input.mousePosition, canvas.worldCamera, out MousePos);
        recttransform.anchoredPosition=new Vector2(MousePos.x,MousePos.y);
        recttransform.SetParent(canvas.transform, false);
    }
}

/// <summary>
/// Mirrors its Toggle's isOn into ISON through the value-changed event.
/// </summary>
public class state : MonoBehaviour 
{

   public bool ISON;
   private Toggle toggle;

    void Start () 
    {
        toggle = this.GetComponent<Toggle> ();
        // Reset before the listener is added, so this initial change is not reported; ISON stays
        // at its default false.
        toggle.isOn = false;
        toggle.onValueChanged.AddListener ((a) => 
        {
            ToggleValueChanged (toggle);
        });
    }

    void Update () 
    {
        
    }

    void ToggleValueChanged (Toggle change) 
    {
        ISON= toggle.isOn;
    }

}

/// <summary>
/// On click, adds a new graph toggle under SelectGraphs, labelled from the input field, with a
/// random colour, and records it in GraphsGuideLines.
/// </summary>
public class SelectGraph : MonoBehaviour,IPointerClickHandler
{
    public InputField GraphnameField;
    /// <summary>
    /// Pairs a graph toggle object with the guide images recorded for it; AddGuideLines is
    /// write-only and appends on each set.
    /// </summary>
    public class GraphGuideLines
    {
         private GameObject selectedTo;
         private List<Guideimage> GuideLines = new List<Guideimage>();
         
        public GraphGuideLines(GameObject selectedTo)
        {
            this.selectedTo =selectedTo;
            
        }

        public Guideimage AddGuideLines
        {
            set{GuideLines.Add(value);}
        }

        public GameObject GetSetselectedTo
        {
            get{return selectedTo;}
            set{selectedTo=value;}
        }

        public class Guideimage
        {
            private GameObject GuideLine;
            /// <summary>
            /// Two integers stored with each guide image.
            /// </summary>
            private int[] Path = new int[2];

            public GameObject GetsetGuideLine
            {
                get { return GuideLine; }
                set { GuideLine = value; }
            }

            public int[] GetsetPath
            {
                get { return Path; }
                set { Path = value; }
            }
        }

    }
    /// <summary>
    /// Starts with the object tagged DefaultGraph, added in Start; each click appends one more
    /// entry.
    /// </summary>
    public List<GraphGuideLines> GraphsGuideLines =new List<GraphGuideLines>();
    void Start()
    {
        // GraphnameField must already be assigned in the Inspector, since GetComponent is called
        // on it.
        this.GraphnameField =this.GraphnameField.GetComponent<InputField>();
        GraphsGuideLines.Add(new GraphGuideLines(GameObject.FindGameObjectWithTag("DefaultGraph")));
        Debug.Log(GameObject.FindGameObjectWithTag("DefaultGraph"));
    }

    // Update is called once per frame
    void Update()
    {
        GraphnameField =this.GraphnameField.GetComponent<InputField>();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        Debug.Log(GraphnameField.text??"");
        GameObject Prefab = (GameObject)Resources.Load("GraphsToggle");
        GameObject newToggle = Instantiate(Prefab,new Vector3(5, 5, 0), Quaternion.identity);

        newToggle.transform.SetParent(GameObject.FindGameObjectWithTag("SelectGraphs").transform, false);
        

        newToggle.GetComponentInChildren<Text>().text=GraphnameField.text??"";

        // Joining the SelectGraphs ToggleGroup keeps graph toggles mutually exclusive; code
        // elsewhere takes the first active toggle from this group as the current graph.
        newToggle.GetComponent<Toggle>().group = GameObject.FindGameObjectWithTag("SelectGraphs").transform.GetComponent<ToggleGroup>();

        // Each channel is drawn from Random.value in 0..1; LineColor's Start then copies the
        // colour to the new toggle's Background.
        newToggle.GetComponentInChildren<LineColor>().color = new Color(Random.value, Random.value, Random.value);

        GraphsGuideLines.Add(new GraphGuideLines(newToggle));

    }
}
