/*
 * Holds one check-in: an okayness score, its creation time, and the chosen words.
 */
using System;
using System.Collections.Generic;

namespace EvnoVia
{
	public class EmotionalCheckInResult
	{
        public float Okayness;
        public DateTime Date = DateTime.Now;
        public HashSet<string> Words = new HashSet<string>();
	}
}
