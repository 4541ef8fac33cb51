// Stand-in for UniRx.Triggers' pointer trigger components (plug-in UniRx): each receives one pointer
// event kind on its GameObject and passes it to a hot stream that completes when the object is destroyed.
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace UniRx.Triggers
{
	public abstract class ObservablePointerTriggerBase : MonoBehaviour
	{
		Subject<PointerEventData> subject;

		internal IObservable<PointerEventData> AsObservable()
		{
			return subject ?? (subject = new Subject<PointerEventData>());
		}

		protected void Raise(PointerEventData eventData)
		{
			if (subject != null)
				subject.OnNext(eventData);
		}

		protected void OnDestroy()
		{
			if (subject != null)
				subject.OnCompleted();
		}
	}

	public class ObservablePointerClickTrigger : ObservablePointerTriggerBase, IPointerClickHandler
	{
		void IPointerClickHandler.OnPointerClick(PointerEventData eventData) { Raise(eventData); }
	}

	public class ObservablePointerDownTrigger : ObservablePointerTriggerBase, IPointerDownHandler
	{
		void IPointerDownHandler.OnPointerDown(PointerEventData eventData) { Raise(eventData); }
	}

	public class ObservablePointerUpTrigger : ObservablePointerTriggerBase, IPointerUpHandler
	{
		void IPointerUpHandler.OnPointerUp(PointerEventData eventData) { Raise(eventData); }
	}

	public class ObservablePointerEnterTrigger : ObservablePointerTriggerBase, IPointerEnterHandler
	{
		void IPointerEnterHandler.OnPointerEnter(PointerEventData eventData) { Raise(eventData); }
	}

	public class ObservablePointerExitTrigger : ObservablePointerTriggerBase, IPointerExitHandler
	{
		void IPointerExitHandler.OnPointerExit(PointerEventData eventData) { Raise(eventData); }
	}
}
