using UnityEngine;

public class GameDerector : MonoBehaviour
{
    // Update is called once per frame
    void Update()
    {
        EndGame();
    }
    private void EndGame()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }
    }
}
