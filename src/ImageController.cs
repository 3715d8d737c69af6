/*
 * Once TESTOBJGEN reports startkey, caches column 2 of ToggleGen.toggles on the first such frame.
 * Each frame it also fetches the LineGen distance table for the graph matching the active toggle.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using UnityEngine.EventSystems;

public class ImageController : MonoBehaviour
{
    private GameObject[] Objs;
    int loopcount;
    void Start()
    {
    }

    private void Update()
    {
        if(GameObject.Find("ObjGen").GetComponent<TESTOBJGEN>().startkey)
        {
            
            if(loopcount==0)
            {
                Objs = new GameObject[GameObject.Find("ToggleGen").GetComponent<ToggleGen>().toggles.GetLength(0)];
                for(int i =0; i<Objs.Length;i++)
                {
                    Objs[i] =GameObject.Find("ToggleGen").GetComponent<ToggleGen>().toggles[i,2];
                }
            }
            loopcount++;
           Toggle SelectedToggle = GameObject.FindGameObjectWithTag("SelectGraphs").GetComponent<ToggleGroup>().ActiveToggles().FirstOrDefault();
           // When no LineGen entry matches the active toggle, an empty 0x0x0 array is used, so the
           // loops below run zero times.
           int[,,] linedistance =GameObject.Find("LineGen").GetComponent<LineGen>().graphLinesgroup.Find(n=>n.GetselectedTo == SelectedToggle)?.GetLinedistance ?? new int[0, 0, 0];
           for(int i =0;i<linedistance.GetLength(0);i++)
           {
               for(int j=0;j<linedistance.GetLength(0);j++)
               {

               }
           }
        }
        
    }

}
