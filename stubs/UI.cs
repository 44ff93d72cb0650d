// A stand-in for Unity 4.6's UI components, written for this game from what its scripts call: not
// Unity's code. Nothing is drawn; the host reads and sets the values.
namespace UnityEngine.UI {

public class Text : Component {
	public string text = "";
}

public class Image : Component {
	public float fillAmount = 1f;
	public Sprite overrideSprite;
}

public class Button : Component {
	public bool interactable = true;
	public Image image { get { return GetComponent<Image>(); } }
}

public class Slider : Component {
	public float value;
}

public class Toggle : Component {
	public bool isOn;
}
}
