/*
 * Declares a single callback for types that must refresh when the language changes.
 */
using UnityEngine;

interface OnLanguageChange
{
	void OnLanguageChange();
}
