using UnityEngine;
using UnityEngine.UI;


public class toggleGroup : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

        foreach (Toggle toggle in this.gameObject.GetComponent<ToggleGroup>().ActiveToggles())
        {

        }


    }
}
