/*
 * Speaks text through one shared Tizen TTS client in screen-reader mode, gated by the TTS_ON
 * config flag. The single instance registers as a listener for that flag when it is built. It
 * reads the flag once in FlagEnable and keeps it current through OnChange. Play creates and
 * prepares the client on first use, then Run stops current speech or prepares a fresh client and
 * polls WaitFlag until the client reaches Ready before it queues and plays the text. Exceptions
 * from client setup and playback are logged, not rethrown.
 */
using Tizen.TV.Service.CoBA.Common;
using Tizen.Uix.Tts;
using Tizen.TV.System.Framework.Lwipc;
using System;
using System.Threading.Tasks;

namespace Tizen.Tv.App.CoBA.Widget.Source
{
	public class TtsWrapper : IConfigBoolListener
	{
		private TtsWrapper()
		{
			FSConfigAdapter.GetInstance().RegisterConfigBoolChanged(FSConfigAdapter.BoolKey.TTS_ON, this);
		}

		~TtsWrapper()
		{
			if (client != null)
			{
				// Unprepare runs only once the client has left Created and is not Unavailable, but
				// Dispose always runs.
				if (client.CurrentState != State.Created && client.CurrentState != State.Unavailable)
				{
					FSLogger.Info("client.CurrentState: " + client.CurrentState.ToString());
					client.Unprepare();
				}

				client.Dispose();
				client = null;
			}

			FSConfigAdapter.GetInstance().UnregisterConfigBoolChanged(FSConfigAdapter.BoolKey.TTS_ON, this);
		}

		public void OnChange(FSConfigAdapter.BoolKey key, bool changedValue)
		{

			if (key == FSConfigAdapter.BoolKey.TTS_ON)
			{
				ttsOn = changedValue;
			}
		}

		public bool FlagEnable()
		{
			// Null means neither OnChange nor an earlier call has set the value, so the config is
			// read once here and then cached.
			if (ttsOn == null)
			{
				FSConfigAdapter.GetInstance().GetConfigBool(FSConfigAdapter.BoolKey.TTS_ON, out bool value);
				ttsOn = value;
			}
			return (bool)ttsOn;
		}

		public async void Play(string contents)
		{
			if (!FlagEnable())
			{
				FSLogger.Info("ttsOn is false do nothing");
				return;
			}

			// This keeps AddText from receiving null or an empty string.
			if (contents == null || contents == "")
			{
				contents = " ";
			}
			FSLogger.Info("Current call plays total content = " + contents);

			if (client == null)
			{
				using (new CheckTime("CT:Wait dbus_launch_user ready"))
				{
					// The bus must be up before a TtsClient is created; a result of 258 after the
					// 10000 ms wait logs an error and ends Play.
					if (Lwipc.WaitEvent("/tmp/dbus_launch_user", 10000) == 258)
					{
						FSLogger.Error("/tmp/dbus_launch_user is not ready");
						return;
					}
				}

				// A failure here is only logged. Run still executes, and its null-conditional
				// checks log that nothing was played when client is null or not Ready.
				try
				{
					client = new TtsClient();
					client.CurrentMode = Mode.ScreenReader;
					client.Prepare();
				}
				catch (InvalidOperationException e)
				{
					if (e.Message == "AudioPolicyBlocked")
					{
						FSLogger.Error("AudioPolicyBlocked do nothing");
					}
					else
					{
						FSLogger.Exception(e);
					}
				}
				catch (Exception e)
				{
					FSLogger.Exception(e);
				}
			}

			await Run(contents);
		}

		private async Task Run(string contents)
		{
			try
			{
				FSLogger.Info("Contents : " + contents);
				FSLogger.Info("currentState: " + client?.CurrentState);
				var currentState = client?.CurrentState;
				// Created leads to Prepare, and Playing or Paused leads to Stop, so new text
				// replaces speech in progress. Other states are left as they are.
				if (currentState.HasValue)
				{
					switch (currentState.GetValueOrDefault())
					{
						case State.Created:
							client.Prepare();
							break;

						case State.Playing:
						case State.Paused:
							client.Stop();
							break;
					}
				}
				currentState = null;

				if (client?.CurrentState != State.Ready)
				{
					await WaitFlag(10);
				}

				if (client?.CurrentState == State.Ready)
				{
					client.AddText(contents, null, 0, 0);
					client.Play();
				}
				else
				{
					FSLogger.Info("tts is not played current state: " + client?.CurrentState);
				}
			}
			catch (InvalidOperationException e)
			{
				if (e.Message == "AudioPolicyBlocked")
				{
					FSLogger.Error("AudioPolicyBlocked do nothing");
				}
				else
				{
					FSLogger.Exception(e);
				}
			}
			catch (Exception e)
			{
				FSLogger.Exception(e);
			}
		}

		private async Task WaitFlag(int times)
		{
			int count = 0;
			// With times = 10 there are at most ten 1000 ms delays. The loop exits early once the
			// state is Ready, and expiry is logged after the tenth check.
			while (count < times)
			{
				FSLogger.Info("Wait currentState: " + client?.CurrentState + " /count: " + count++);
				await Task.Delay(1000);
				if (client?.CurrentState == State.Ready)
				{
					break;
				}

				if (count == times)
				{
					FSLogger.Info("count : " + times + "   expired");
				}
			}
		}

		public static TtsWrapper GetInstance()
		{
			return instance;
		}

		/// <summary>
		/// The static initializer builds the only instance, and its constructor subscribes to
		/// TTS_ON changes.
		/// </summary>
		private static readonly TtsWrapper instance = new TtsWrapper();
		private TtsClient client = null;
		private bool? ttsOn = null;
	}
}
