/*
 * Base for screens that shows or hides a content object and keeps an isOpen flag for subclasses to
 * check.
 */
using UnityEngine;

public class UiScreen : MonoBehaviour {

	[SerializeField] private Transform contentTr;
	
	protected bool isOpen;
	

	public virtual void open () {
		contentTr.gameObject.SetActive(true);
		isOpen = true;
	}

	public virtual void close () {
		contentTr.gameObject.SetActive(false);
		isOpen = false;
	}
}
