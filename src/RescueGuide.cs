/*
 * A guide popup that shows dialog entry 5. On the first mouse or touch release anywhere, it closes
 * itself, turns off the mask, resumes the ship, clears the first-show flag and lets the next
 * queued popup run.
 */
using UnityEngine;
using UnityEngine.UI;

public class RescueGuide : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        transform.Find("Label").GetComponent<Text>().text = Main.Instance.ConfigMgr.GetConfig<Dialog>().GetInfoByID(5)[0];
    }
    
    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButtonUp(0))
        {
            MaskUIManager.Instance.DisableMask(0.5f);
            Destroy(gameObject);
            Main.Instance.GamePlayer.SetDShipPause(false);
            Main.Instance.GamePlayer.isFirstHelpShipShow = false;
            QueueActionManager.Next();
        }
    }
}
