/*
 * Only holds the menu's UIWidget for other code to find.
 */
using UnityEngine;

public class BannerSetup : MonoBehaviour
{
	public UIWidget menuWidget;
}
