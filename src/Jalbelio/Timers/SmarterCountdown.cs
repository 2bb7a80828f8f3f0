using System.Collections;
using Jalbelio.Base;
using UnityEngine;
using UnityEngine.Events;

namespace Jalbelio.Timers
{
	/// <summary>
	/// Counts countToSeconds down to zero, one step a second, on the coroutine host
	/// (MHModel.mono); reports each step and each change of status.
	/// </summary>
	public class SmarterCountdown : MHModel
	{
		public enum Status
		{
			Stopped,
			Started,
			Paused,
			Finished
		}

		public int countToSeconds;
		public int periodsDisplayCount = 4;
		public UnityEvent<Status> StatusChanged = new UnityEvent<Status>();
		public UnityEvent<SmarterCountdown> StepChanged = new UnityEvent<SmarterCountdown>();
		public Status CurrentStatus { get; private set; }

		protected readonly string name;
		int currentTime;
		Coroutine ticking;

		public SmarterCountdown(string name)
		{
			this.name = name;
		}

		public void StartCount()
		{
			currentTime = countToSeconds;
			Run();
		}

		public void PauseCount()
		{
			if (CurrentStatus == Status.Started)
			{
				StopTicking();
				SetStatus(Status.Paused);
			}
		}

		public void ResumeCount()
		{
			if (CurrentStatus == Status.Paused)
			{
				Run();
			}
		}

		public int GetCurrentTime()
		{
			return currentTime;
		}

		/// <summary>
		/// Format tokens: h hours, m minutes, S seconds; an upper-case token is two digits wide.
		/// The largest unit given also holds the larger ones left out.
		/// </summary>
		public string GetCurrentStepAsClock(string format)
		{
			bool hasHours = format.ToLower().Contains("h");
			int hours = currentTime / 3600;
			int minutes = hasHours ? currentTime % 3600 / 60 : currentTime / 60;
			string[] parts = format.Split(':');
			for (int i = 0; i < parts.Length; i++)
			{
				int value = parts[i].ToLower() == "h" ? hours : parts[i].ToLower() == "m" ? minutes : currentTime % 60;
				parts[i] = char.IsUpper(parts[i][0]) ? value.ToString("00") : value.ToString();
			}
			return string.Join(":", parts);
		}

		/// <summary>
		/// The first periodsDisplayCount non-zero periods, as "2d 5h" or "4m 09s".
		/// </summary>
		public string GetCurrentStepAsText(bool withUnits)
		{
			int[] values = { currentTime / 86400, currentTime % 86400 / 3600, currentTime % 3600 / 60, currentTime % 60 };
			string[] units = { "d", "h", "m", "s" };
			string text = "";
			int shown = 0;
			for (int i = 0; i < values.Length && shown < periodsDisplayCount; i++)
			{
				if (shown == 0 && values[i] == 0 && i < values.Length - 1)
				{
					continue;
				}
				text += (shown > 0 ? " " + values[i].ToString("00") : values[i].ToString()) + (withUnits ? units[i] : "");
				shown++;
			}
			return text;
		}

		void Run()
		{
			SetStatus(Status.Started);
			StepChanged.Invoke(this);
			ticking = mono.StartCoroutine(Tick());
		}

		IEnumerator Tick()
		{
			while (currentTime > 0)
			{
				yield return new WaitForSeconds(1);
				currentTime--;
				StepChanged.Invoke(this);
			}
			ticking = null;
			SetStatus(Status.Finished);
		}

		void StopTicking()
		{
			if (ticking != null)
			{
				mono.StopCoroutine(ticking);
				ticking = null;
			}
		}

		void SetStatus(Status status)
		{
			CurrentStatus = status;
			StatusChanged.Invoke(status);
		}

		public override string ToString()
		{
			return "SmarterCountdown " + name + " " + CurrentStatus + " " + currentTime + "/" + countToSeconds;
		}
	}

	/// <summary>
	/// The countdown a game's end-of-game timer runs on.
	/// </summary>
	public class SmarterTimer : SmarterCountdown
	{
		public SmarterTimer(string name) : base(name)
		{
		}
	}
}
