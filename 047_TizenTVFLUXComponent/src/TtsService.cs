using System;
using Tizen.Uix.Tts;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// Reads texts aloud for the controls (what a text input was given) through the TV's speech
    /// service: a new text stops the one being read. Terminate releases the service.
    /// </summary>
    internal class TtsService
    {
        private static TtsService instance;
        private TtsClient client;

        private TtsService()
        {
        }

        public static TtsService Instance => instance ??= new TtsService();

        public void Play(string text)
        {
            try
            {
                if (client == null)
                {
                    client = new TtsClient();
                    client.Prepare();
                }
                client.Stop();
                client.AddText(text, null, 0, 0);
                client.Play();
            }
            catch (InvalidOperationException e)
            {
                Tizen.Log.Error("TV.FLUX.Component", "tts: " + e.Message);
            }
        }

        public void Terminate()
        {
            if (client == null)
            {
                return;
            }
            client.Unprepare();
            client.Dispose();
            client = null;
        }
    }
}
