using UnityEngine;
using DG.Tweening;

public class FlexibleGuide : MonoBehaviour {
    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	    
	}

    public void PointGuide(Vector2 pos){
        transform.position = new Vector2 (pos.x, pos.y - 1);
        transform.DOMoveY (pos.y - 0.5f, 0.4f).SetEase (Ease.Linear).SetLoops (-1, LoopType.Yoyo);
    }

    ///<summary>
    /// 移动引导动画
    ///</summary>
    public void MoveGuide(Vector2 fromPos, Vector2 toPos, float time){
        transform.position = new Vector2 (fromPos.x, fromPos.y);
        transform.DOMove (new Vector2 (toPos.x, toPos.y), time).SetEase (Ease.Linear).SetLoops(-1);
    }
}
