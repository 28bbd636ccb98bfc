using UnityEngine;
using System;

/// <summary>
/// класс для обработки событий анимаций. Обычно анимации существуют в состояниях, а переключением занимается Animator,
/// поэтому может быть неудобно как-то взаимодействовать с ним. такой класс дает ивенты которые можно подписывать
/// и совать в нужные анимации (выбирать определенный фрейм) становится МЕГА УДОБНО
/// </summary>
public class AnimationEventCatcher : MonoBehaviour {
	
	/// <summary>
	/// Each event fires from an animation event on a clip; the public methods below are what the
	/// clip's event list calls.
	/// </summary>
	public event Action createAnimDoneEvent;
	public event Action destroyAnimDoneEvent;
	public event Action houseDoneWalkinEvent;
	public event Action playWalkSfxEvent;
	
	/// <summary>
	/// Each relay does nothing when no one is subscribed, so a clip can carry the event even on
	/// objects that have no listener.
	/// </summary>
	public virtual void createAnimDone() {
		if (createAnimDoneEvent!=null) {
			createAnimDoneEvent();
		}
	}
	
	public virtual void finishDestroyAnim(){
		if (destroyAnimDoneEvent!=null){
			destroyAnimDoneEvent();
		}
	}
	
	public virtual void onDoneWalkin(){
		if (houseDoneWalkinEvent!=null){
			houseDoneWalkinEvent();
		}
	}
	
	public virtual void playWalkSfx(){
		if (playWalkSfxEvent!=null){
			playWalkSfxEvent();
		}
	}
	
}
