/*
 * On start, sets the attached Text's font size to 40, with a Russian-language case that assigns
 * the same size.
 */
using UnityEngine;
using UnityEngine.UI;

public class NewRecordScaler : MonoBehaviour
{

    void Start ()
    {
        Text recordText = gameObject.GetComponent<Text> ();
        recordText.fontSize = 40;

        switch(Application.systemLanguage){
        case SystemLanguage.Russian:
            recordText.fontSize = 40;
            break;
        }
    }
    

    void Update ()
    {}
}
