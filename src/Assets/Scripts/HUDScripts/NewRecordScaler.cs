using UnityEngine;
using UnityEngine.UI;

public class NewRecordScaler : MonoBehaviour
{

    void Start ()
    {
        Text test1 = (Text)gameObject.GetComponent<Text> ();
        test1.fontSize = 40;

        switch(Application.systemLanguage){
        case SystemLanguage.Russian:
            test1.fontSize = 40;
            break;
        }
    }
    

    void Update ()
    {}
}
