/*
 * A component for a waiting car slot: it stores a Car, sends drag-start and cover events to
 * SetAlpha and SetColor, and switches the blue combine effect object on or off.
 */
using UnityEngine;
using UnityEngine.UI;
public class StandByCarView : MonoBehaviour
{
    public Car carData;
    public bool isPackage=false;
    public Image carImge;
    public GameObject blueCombineeffect;
	public void init(Car car)
	{
        carData = car;
	}

    public void OnDragBegin()
    {
        SetAlpha(0.5f);
    }

    public void OnBeCover()
    {
        SetColor(Color.blue);
        SetAlpha(0.5f);
    }

    public void SetAlpha(float alpha)
    {
        
    }

    public void SetColor(Color col)
    {
        
    }

    public void OpenPackage()
    {

    }

    public void ShowCombineEffect(bool onOff)
    {
        blueCombineeffect.SetActive(onOff);
    }
}
