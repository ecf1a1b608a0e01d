// Stand-in for UnityEngine.UI: the Text, Image and Button state that the scripts set; nothing is drawn.
namespace UnityEngine.UI {
	public class Text : Behaviour {
		public string text = "";
		public Color color;
		public int fontSize;
	}

	public class Image : Behaviour {
		public Sprite sprite;
		public float fillAmount = 1;
	}

	public class Button : Behaviour {
		public bool interactable = true;
	}
}
