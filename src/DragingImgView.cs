/*
 * Shows one floating car image with a level label that follows the finger during a drag. The
 * object is built in code on first use, and Awake sets up its image and child text, so callers
 * only need to show, move and hide it.
 */
using Framework.UI;
using UnityEngine;
using UnityEngine.UI;

public class DragingImgView : MonoBehaviour
{

    private static DragingImgView _instance;

    private Image m_image;
    private Text m_text;

     public static DragingImgView Instance
    {
        get
        {
            return _instance;
        }
    }

     public static bool HasInstance
     {
         get { return _instance != null; }
     }

     /// <summary>
     /// Creates the object only once. AddComponent runs Awake at once on this active object, so the
     /// image and the text exist before the method returns.
     /// </summary>
     public static DragingImgView CreateInstance(Transform parent)
     {
         if (!_instance)
         {
             GameObject go = new GameObject("DragingImgView");
             if(parent)
             {
                go.transform.SetParent(parent, false);
             }
             _instance = go.GetComponent<DragingImgView>();
             if(!_instance)
             {
                 _instance = go.AddComponent<DragingImgView>();
             }
             if(!go.activeSelf)
             {
                 go.SetActive(true);
             }
         }
         return _instance;
     }

     private void Awake()
     {
         // A new GameObject has a plain Transform, so adding a RectTransform replaces it. Zero
         // anchors measure the position from the parent's lower-left corner.
         if(!m_image)
         {
             RectTransform rt = this.GetComponent<RectTransform>();
             if(!rt)
             {
                 rt = this.gameObject.AddComponent<RectTransform>();
             }
             rt.pivot = new Vector2(0.5f, 0.5f);
             rt.anchorMin = Vector2.zero;
             rt.anchorMax = Vector2.zero;
             rt.anchoredPosition = Vector2.zero;
             rt.sizeDelta = new Vector2(263f, 217f);

             m_image = rt.GetComponent<Image>();
             if(!m_image)
             {
                 m_image = rt.gameObject.AddComponent<Image>();
             }
             // Raycasting is off, so the dragged image never blocks pointer-enter events on the
             // grid items under it.
             m_image.raycastTarget = false;
             m_image.preserveAspect = true;
             m_image.enabled = false;
         }

         if(!m_text)
         {
             // The label is a child of the image object, so it moves with the image.
             m_text = UIRuntimeUtility.CreateUI_Text("LevelTex", m_image.transform, 94.4f, 0f, 120f, 90f, 1f, 0f, 1f, 0f, 1f, 0f);
             m_image.enabled = false;
         }
     }

     public void SetPosition(Vector3 position)
     {
         m_image.transform.position = position;
     }

     public void ShowDragingImage(Sprite sp, int level)
     {
         m_image.enabled = true;
         m_image.sprite = sp;
         // A negative level hides the label, but the text is still set.
         m_text.enabled = level >= 0;
         m_text.text = level.ToString();
     }
     public void ShowDragingImage(Sprite sp, int level, Rect rect)
     {
         m_image.enabled = true;
         m_image.sprite = sp;
         // The size is taken from the rect after SetNativeSize, so the rect wins over the sprite's
         // own size.
         m_image.SetNativeSize();
         m_image.rectTransform.sizeDelta = new Vector2(rect.width, rect.height);
         m_text.enabled = level >= 0;
         m_text.text = level.ToString();
     }

     public void DisableDragingImage()
     {
         m_image.enabled = false;
         m_text.enabled = false;
         m_image.sprite = null;
     }



}
