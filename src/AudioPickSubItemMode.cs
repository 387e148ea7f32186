/*
 * Names the modes for choosing sub-items of an audio item; the enum names are the only definition
 * here.
 */
using UnityEngine;

public enum AudioPickSubItemMode {
	Disabled,
					Random,
				RandomNotSameTwice,
										Sequence,
						SequenceWithRandomStart,
									AllSimultaneously,
								TwoSimultaneously,
		StartLoopSequenceWithFirst,
				RandomNotSameTwiceOddsEvens,
}
