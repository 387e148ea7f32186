/*
 * Two kinds of audio sub-item: a clip or a nested item.
 */
using UnityEngine;

public enum AudioSubItemType {
	Clip,
	Item,
}
