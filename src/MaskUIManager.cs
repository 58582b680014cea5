/*
 * The dark full-screen mask behind popups on TopCanvas/BlackMask. EnableMask fades it in and makes
 * it block touches; DisableMask fades it out and lets touches through. The last call wins, except
 * that a disable in the frame of an enable is ignored: a closing popup is destroyed at the end of the
 * frame in which the next queued popup opened, and that popup keeps the mask.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MaskUIManager : MonoBehaviour
{
    public static MaskUIManager Instance { get; private set; }

    public static bool HasInstance
    {
        get { return Instance != null; }
    }

    // Mask alpha when fully shown.
    private const float MaskAlpha = 0.7f;

    private Image _image;
    private Tweener _tween;
    private int _enableFrame = -1;

    public static MaskUIManager CreateInstance(GameObject host)
    {
        Instance = host.AddComponent<MaskUIManager>();
        return Instance;
    }

    void Awake()
    {
        Instance = this;
        _image = GetComponent<Image>();
        if (!_image)
        {
            _image = gameObject.AddComponent<Image>();
        }
        _image.color = new Color(0f, 0f, 0f, 0f);
        _image.raycastTarget = true;
        _image.enabled = false;

        RectTransform rect = transform as RectTransform;
        if (rect)
        {
            rect.anchorMin = Vector2.zero;
            rect.anchorMax = Vector2.one;
            rect.offsetMin = Vector2.zero;
            rect.offsetMax = Vector2.zero;
        }
    }

    public void EnableMask(float fade = 0.5f, Action done = null)
    {
        _image.enabled = true;
        _enableFrame = Time.frameCount;
        FadeTo(MaskAlpha, fade, done);
    }

    public void DisableMask(float fade = 0.5f, Action done = null)
    {
        if (_enableFrame == Time.frameCount)
        {
            return;
        }
        FadeTo(0f, fade, () =>
        {
            _image.enabled = false;
            if (done != null)
            {
                done();
            }
        });
    }

    private void FadeTo(float alpha, float fade, Action done)
    {
        // A new call replaces a running fade; the replaced one never completes.
        if (_tween != null)
        {
            _tween.Kill();
        }
        _tween = _image.DOFade(alpha, fade).OnComplete(() =>
        {
            _tween = null;
            if (done != null)
            {
                done();
            }
        });
    }

    void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }
}
