using UnityEngine;

/// <summary>
/// Empty component; pancakes are recognised by their FreePancake tag, not by this script.
/// </summary>
public class FreePancake : MonoBehaviour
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
