/*
 * Shows the damaged NPC ship that circles the car loop and can be tapped to start a rescue.
 * CreateDamagedCarView queues a prefab load, puts the view under the top canvas and hands it the
 * loop path. Start then sets the player's ship-born callback, hides the view, wires the button and
 * calls QueueActionManager.Next so the queue can move on. Every frame the position is derived from
 * the player's ship run time over a 20-second lap, and the view is hidden whenever the player
 * reports the ship as not running.
 */
using UnityEngine;
using Framework;
using Framework.Graphic;
using UnityEngine.UI;

/// <summary>
/// npc飞船表现
/// </summary>
public class DamagedCarView : MonoBehaviour
{

    public GEVPathBase m_Path;    
    public GEVPathBase.PositionUnits m_PositionUnits = GEVPathBase.PositionUnits.Time;    
    public float m_Position = 0f;
    public Image CarIcon;
    public Button carButton;
    public Vector3 Roffset = new Vector3(270, 0, 0);
    public ParticleSystem ps;
    /// <summary>
    /// Seconds per full lap; run time divided by this gives the fraction of path length travelled.
    /// </summary>
    private float loopTime = 20f;//循环周期

    public static void CreateDamagedCarView()
    {
        // The load is queued rather than run at once; the queue only advances when Start on the
        // spawned view calls QueueActionManager.Next.
        QueueActionManager.AddAction(
            "CreateDamagedCarView",
            () =>
            {
                ResourcesLoadBridge.LoadPrefab(
                    "Objects/DamagedShip/DamagedShip",
                    (GameObject obj, object[] parmas) =>
                    {
                        DamagedCarView damagedCarView = obj.GetComponent<DamagedCarView>();
                        if (!damagedCarView) {
                            damagedCarView = obj.AddComponent<DamagedCarView>();
                        }
                        damagedCarView.transform.SetParent(Main.Instance.TopCanvas.transform, false);
                        // First sibling, so it draws behind every other child of the top canvas.
                        damagedCarView.transform.SetAsFirstSibling();
                        damagedCarView.SetStart(Main.Instance.CarLoopPath);
                    });
            });
    }

    // Use this for initialization
    void Awake () {

	}

    void Start() {
        // Assignment replaces any handler set earlier.
        Main.Instance.GamePlayer.OnDShipBorn = () =>
        {
            // On the first appearance the ship is paused and the screen masked before the rescue
            // guide prefab loads.
            if (Main.Instance.GamePlayer.isFirstHelpShipShow)
            {
                QueueActionManager.AddAction("RescueGuide", () => {
                    MaskUIManager.Instance.EnableMask(0.5f, null);
                    Main.Instance.GamePlayer.SetDShipPause(true);
                    ResourcesLoadBridge.LoadPrefab("UIPrefabs/Guide/RescueGuide", (obj, parmas) =>
                    {
                        obj.transform.SetParent(Main.Instance.TopCanvas.transform, false);
                    });
                });
            }
            ps.Clear();
            gameObject.SetActive(true);
            // The same formula as UpdateCarPosition, applied here so the ship appears at the right
            // place on the frame it is shown; for example, path length 1000 and run time 5 give
            // -1000 * (5 / 20) = -250.
            m_Position = -m_Path.PathLength * (Main.Instance.GamePlayer.GetDShipRunTime() / loopTime);
            transform.position = m_Path.EvaluatePositionAtUnit(m_Position, m_PositionUnits);
            AudioBridge.Play(AudioAssetInfo.GetLoadPathFromIndex(19));
        };
        // The view stays hidden until OnDShipBorn fires.
        gameObject.SetActive(false);
        // A tap hides the ship, marks it invisible in the player state and opens the rescue view.
        carButton.onClick.AddListener(delegate {
            ps.Clear();
            gameObject.SetActive(false);
            Main.Instance.GamePlayer.SetDShipInvisible();
            RescueShipView.CreateRescueShipView();
        });
        QueueActionManager.Next();
    }

    /// <summary>
    /// Update is called once per frame
    /// </summary>
    void Update() {
        UpdateCarPosition();
    }

    public void SetStart(GEVPathBase carLoopPath)
    {
        m_Position = 0.0f;
        m_Path = carLoopPath;
    }

    /// <summary>
    /// Updates the car position.
    /// </summary>
    public void UpdateCarPosition() {
        // This runs every frame while the ship is not running, and the position below is still
        // updated even though the view is hidden.
        if (!Main.Instance.GamePlayer.isDShipRunning()) {
            ps.Clear();
            gameObject.SetActive(false);
            Main.Instance.GamePlayer.SetDShipWaitBorn(false);
        }
        // m_Path is only set once SetStart has been called.
        if (m_Path != null) {
            m_Position = -m_Path.PathLength * (Main.Instance.GamePlayer.GetDShipRunTime() / loopTime);
            transform.position = m_Path.EvaluatePositionAtUnit(m_Position, m_PositionUnits);
        }
    }
}
