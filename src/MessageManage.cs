using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows each GameMessgae text in the Text on its object.
/// </summary>
public class MessageManage : MonoBehaviour
{
    void OnEnable()
    {
        EventsManage.GetInstance().AttachEvent(EventsKey.GameMessgae, ShowMessage);
    }

    void OnDisable()
    {
        EventsManage.GetInstance().DetachEvent(EventsKey.GameMessgae, ShowMessage);
    }

    void ShowMessage(object data)
    {
        GetComponent<Text>().text = (string)data;
    }
}
