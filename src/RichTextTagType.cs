/*
 * Rich-text tag forms: opening, self-closing and closing.
 */
using UnityEngine;

public enum RichTextTagType {
	Opening,
	SelfClosing,
	Closing
}
