// Stand-in for UniRx.UnityUIComponentExtensions (plug-in UniRx): streams over uGUI events. Button clicks
// come from onClick; Slider and Toggle emit their current value at subscribe time, then each onValueChanged.
using System;
using System.Reactive.Disposables;
using UnityEngine.Events;
using UnityEngine.UI;
using RxObservable = System.Reactive.Linq.Observable;

namespace UniRx
{
	public static class UnityUIComponentExtensions
	{
		public static IObservable<Unit> OnClickAsObservable(this Button button)
		{
			return RxObservable.Create<Unit>(observer =>
			{
				UnityAction handler = () => observer.OnNext(Unit.Default);
				button.onClick.AddListener(handler);
				return Disposable.Create(() => button.onClick.RemoveListener(handler));
			});
		}

		public static IObservable<float> OnValueChangedAsObservable(this Slider slider)
		{
			return RxObservable.Create<float>(observer =>
			{
				observer.OnNext(slider.value);
				UnityAction<float> handler = observer.OnNext;
				slider.onValueChanged.AddListener(handler);
				return Disposable.Create(() => slider.onValueChanged.RemoveListener(handler));
			});
		}

		public static IObservable<bool> OnValueChangedAsObservable(this Toggle toggle)
		{
			return RxObservable.Create<bool>(observer =>
			{
				observer.OnNext(toggle.isOn);
				UnityAction<bool> handler = observer.OnNext;
				toggle.onValueChanged.AddListener(handler);
				return Disposable.Create(() => toggle.onValueChanged.RemoveListener(handler));
			});
		}
	}
}
