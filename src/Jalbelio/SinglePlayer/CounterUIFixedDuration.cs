using DG.Tweening;
using Jalbelio.Base;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Jalbelio.SinglePlayer
{
	/// <summary>
	/// Counts its Text from startValue to endValue in duration seconds. With countOnStart it begins
	/// by itself, delay seconds after it starts.
	/// </summary>
	public class CounterUIFixedDuration : MHBehaviour
	{
		public UnityEvent OnStart = new UnityEvent();
		public UnityEvent OnComplete = new UnityEvent();
		public int startValue;
		public int endValue;
		public float duration = 1f;
		public bool countOnStart;
		public float delay;

		Tween counting;

		void Start()
		{
			base.Start();
			if (countOnStart)
			{
				Invoke("StartCount", delay);
			}
		}

		public void StartCount()
		{
			OnStart.Invoke();
			int value = startValue;
			Text text = GetComponent<Text>();
			text.text = value.ToString();
			counting = DOTween.To(() => value, v =>
			{
				value = v;
				text.text = v.ToString();
			}, endValue, duration).OnComplete(() => OnComplete.Invoke());
		}

		public void StopCount()
		{
			if (counting != null)
			{
				counting.Kill();
			}
		}

		void OnDestroy()
		{
			StopCount();
		}
	}
}
