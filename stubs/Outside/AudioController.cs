// Stand-in for the outside audio-toolkit's AudioController, written from its callers here: there is no
// sound device, so playing a sound by its ID prints it.
using System;

public static class AudioController
{
    public static void Play(string audioID) => Console.WriteLine("Sound: " + audioID);
}
