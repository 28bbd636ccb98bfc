/*
 * Shows a progress bar at a house's position while that house is being entered. init places and
 * shows it, and Update copies the house's entry progress into the bar each frame. done hides it
 * again.
 */
using UnityEngine;
public class EnterHouseLoading : MonoBehaviour
{

    public static EnterHouseLoading inst;
    [SerializeField]
    private UnityEngine.UI.Image barImg;
    [SerializeField]
    private Transform content;

	private void Awake()
	{
        inst = this;
	}

    private House trackHouse;
    private bool isKnocking;
	private void Start()
	{
        content.gameObject.SetActive(false);
        isKnocking = false;
	}

	public void init(Vector3 pos, House house)
	{
        this.transform.position = pos;
        trackHouse = house;
        isKnocking = true;
        content.gameObject.SetActive(true);
	}
    public void done()
	{
        isKnocking = false;
        content.gameObject.SetActive(false);
	}
    private void Update()
	{
        if (!isKnocking) return;

        if (trackHouse != null)
		{
            // The bar is read from the house each frame rather than pushed to it, so the house
            // stays the only owner of the progress value.
            barImg.fillAmount = trackHouse.EnterProgress;
        }
	}
}
