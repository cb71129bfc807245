// Stand-in for the NGUI plug-in: the widget and label members that the game uses.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
}

public class UILabel : UIWidget
{
	public string text;
}
