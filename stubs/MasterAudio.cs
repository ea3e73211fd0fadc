// Stand-in for MasterAudio, an audio device: it keeps which buses are paused and writes each sound's name to
// the console instead of playing it.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class MasterAudio
{
	public static readonly HashSet<string> PausedBuses = new HashSet<string>();

	public static void PauseBus(string busName) { PausedBuses.Add(busName); }
	public static void UnpauseBus(string busName) { PausedBuses.Remove(busName); }

	public static void PlaySound3DAtVector3(string sType, Vector3 sourcePosition) { Console.WriteLine("[sound] " + sType); }
}
