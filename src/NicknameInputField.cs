using UnityEngine;
using UnityEngine.UI;

public class NicknameInputField : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // Shows the nickname held by the persistent GAME object when the menu opens.
        GetComponent<InputField>().text = GameObject.Find("GAME").GetComponent<GameController>().nickname;
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
