// Stand-in for UniRx.Triggers.ObservableTriggerExtensions (plug-in UniRx): pointer event streams on a UI
// component, through a trigger component added to (or reused on) its GameObject.
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using RxObservable = System.Reactive.Linq.Observable;

namespace UniRx.Triggers
{
	public static class ObservableTriggerExtensions
	{
		public static IObservable<PointerEventData> OnPointerClickAsObservable(this UIBehaviour component) { return Trigger<ObservablePointerClickTrigger>(component); }
		public static IObservable<PointerEventData> OnPointerDownAsObservable(this UIBehaviour component) { return Trigger<ObservablePointerDownTrigger>(component); }
		public static IObservable<PointerEventData> OnPointerUpAsObservable(this UIBehaviour component) { return Trigger<ObservablePointerUpTrigger>(component); }
		public static IObservable<PointerEventData> OnPointerEnterAsObservable(this UIBehaviour component) { return Trigger<ObservablePointerEnterTrigger>(component); }
		public static IObservable<PointerEventData> OnPointerExitAsObservable(this UIBehaviour component) { return Trigger<ObservablePointerExitTrigger>(component); }

		static IObservable<PointerEventData> Trigger<T>(UIBehaviour component) where T : ObservablePointerTriggerBase
		{
			if (component == null || component.gameObject == null)
				return RxObservable.Empty<PointerEventData>();
			var trigger = component.gameObject.GetComponent<T>();
			if (trigger == null)
				trigger = component.gameObject.AddComponent<T>();
			return trigger.AsObservable();
		}
	}
}
