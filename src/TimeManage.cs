using UnityEngine;

/// <summary>
/// Counts the free gift cooldown down once a second, firing FreeCoinsReset after each step.
/// </summary>
public class TimeManage : MonoBehaviour
{
    void Start()
    {
        InvokeRepeating("CountDown", 1f, 1f);
    }

    void CountDown()
    {
        if (GlobalVariable.freeGiftTime > 0)
        {
            GlobalVariable.freeGiftTime -= 1;
            EventsManage.GetInstance().TriigerEvent(EventsKey.FreeCoinsReset, null);
        }
    }
}
