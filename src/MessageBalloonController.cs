/*
 * A speech balloon placed next to a speaking object, or centred on screen when there is none.
 * PrepareDialogue caches components, chooses the tab sprite and wraps the text. ShowDialogue then
 * sizes the balloon to the text and places it. MessagePosition converts the subject's screen
 * position into UI coordinates centred on the screen, then picks a side and a clamped centre.
 * AdjustTab flips and slides the tab so it points at the subject.
 */
using UnityEngine;
using UnityEngine.UI;

public class MessageBalloonController : MonoBehaviour {
	private const float TabYCorrection = 6;

	public Sprite ThinkingIcon, NormalIcon;
	public Sprite DefaultIcon;
	public GameObject Icon;
	public GameObject TextComponent;
	public GameObject Tab;
	private const int MinWinSize = 310;

	public float Margin;

	private RectTransform rectTransform;
	private GameObject subject;
	private Text text;
	private RectTransform tabRectTransform;
	private RectTransform iconRectTransform;
	private RectTransform textRectTransform;
	// Use this for initialization
	void Start () { 
		text = TextComponent.GetComponent<Text>();
		rectTransform = GetComponent<RectTransform>();
		tabRectTransform = Tab.GetComponent<RectTransform>();
		iconRectTransform = Icon.GetComponent<RectTransform>();
		textRectTransform = TextComponent.GetComponent<RectTransform>();
	}
	
	private class MessagePosition {
		private const float lowerOffset = 30;
		bool leftSide;
		bool upSide;
		
		float subjectHeight;
		public MessagePosition(Vector3 subjectPosition, float subjectHeight, Vector2 messageSize){
			this.subjectHeight = subjectHeight;
			this.messageSize = messageSize;
			UIWindowSize = Interpreter.ScreenToUIPoint(new Vector2(Screen.width, Screen.height));
			// Converts to UI coordinates with the origin at the screen centre, which matches the
			// balloon's anchored position.
			baseMessagePosition = Interpreter.ScreenToUIPoint(subjectPosition) - UIWindowSize * 0.5f;
			leftSide = subjectPosition.x < Screen.width / 2;
			// The balloon goes above the subject only if all of it fits under the top edge.
			upSide = baseMessagePosition.y + messageSize.y + HalfSubjectHeight < HalfUIScreen.y;
		}
		
		public bool LeftSide{get{return leftSide;}}
		public bool UpSide{ get { return upSide;} }
		
		private Vector2 messageSize;
		public Vector2 HalfMessageSize{ get{ return messageSize * 0.5f;}}
		
		private Vector2 UIWindowSize;
		public Vector2 HalfUIScreen{ get{ return UIWindowSize * 0.5f; }}
		
		
		public float HalfSubjectHeight{ get{ return subjectHeight / 2;}}
		Vector3 baseMessagePosition;
		public float GetX(){
			if(LeftSide){	
				return ClampX(baseMessagePosition.x + HalfMessageSize.x);
			}
			return ClampX(baseMessagePosition.x - HalfMessageSize.x);
		}
		public float GetY(){
			float baseY = baseMessagePosition.y;
			if(UpSide){
				return ClampY(baseY + HalfMessageSize.y + HalfSubjectHeight);
			}
			// When placed below the subject, the balloon drops a further 30 units.
			return ClampY(baseY - HalfMessageSize.y - HalfSubjectHeight - lowerOffset);
		}
		
		
		private float ClampX(float x){
			// Keeps the whole balloon on screen; a balloon 400 wide on a canvas 1920 wide gets x
			// between -760 and 760.
			return Mathf.Clamp(x, -HalfUIScreen.x + HalfMessageSize.x, HalfUIScreen.x - HalfMessageSize.x);
		}
		
		private float ClampY(float y){
			return Mathf.Clamp(y, -HalfUIScreen.y + HalfMessageSize.y, HalfUIScreen.y - HalfMessageSize.y);
		}
	}
	

	void LateUpdate () {
		if(subject == null){
			return;
		}

	}
	public void Reset(){
		text.text = string.Empty;
		subject = null;
	}

	public void ShowDialogue(){
		float messageWidth = text.preferredWidth + 2f * Margin;

		// The width is at least 310. With Margin 20, text 200 wide gives 240, so the box becomes
		// 310 and the text is offset by 55 to centre it.
		float maxWidth = Mathf.Max(messageWidth, MinWinSize);

		rectTransform.sizeDelta = new Vector2(maxWidth, text.preferredHeight + 2f * Margin);

		if(messageWidth < MinWinSize){
			textRectTransform.anchoredPosition = new Vector2((maxWidth - text.preferredWidth) / 2f, textRectTransform.anchoredPosition.y);
		}else{
			textRectTransform.anchoredPosition = new Vector2(80, textRectTransform.anchoredPosition.y);
		}
		// Places the icon in the bottom-right corner, inset by half the margin.
		iconRectTransform.anchoredPosition = new Vector2(rectTransform.sizeDelta.x / 2f - Margin / 2f, - rectTransform.sizeDelta.y / 2f + Margin / 2f);
		
		if(subject != null){
			SetPosition();
		}else{
			SetCenteredPosition();
		}
	}
	
	public void PrepareDialogue(GameObject speaker, string newText, bool thinking){
		MessageIcon = GetIconFrom(speaker);
		Start();
		Tab.GetComponent<Image>().sprite = thinking ? ThinkingIcon : NormalIcon;
		// Wraps the text to 80% of the canvas width; a 1280 by 720 screen gives 1536.
		text.text = MessageFacade.CompileMultilineMessage(newText.Trim(), text, (float)Screen.width / Screen.height * 1080f * 0.8f);
		this.subject = speaker;
	}

	private Sprite MessageIcon{
		set{
			Icon.GetComponent<Image>().sprite = value;
		}
	}
	private Sprite GetIconFrom(GameObject speaker){
		return DefaultIcon;
	}
	private void SetCenteredPosition(){
		rectTransform.anchoredPosition = Vector2.zero;
		tabRectTransform.anchoredPosition = Vector2.one * 99999; //Hide It
	}

	private void SetPosition(){
		// The height is the world height of the subject's renderer bounds times 100.
		float height = (subject.GetComponent<Renderer>().bounds.max.y - subject.GetComponent<Renderer>().bounds.min.y) * 100f;
		MessagePosition position = new MessagePosition(SubjectScreenPosition, height, rectTransform.sizeDelta);
		float newX = position.GetX();
		float newY = position.GetY();
		rectTransform.anchoredPosition = new Vector2(newX, newY);
		AdjustTab(position);
	}
	private Vector3 SubjectScreenPosition{
		get{
			return Camera.main.WorldToScreenPoint(SubjectPosition);
		}
	}
	private Vector3 SubjectPosition{
		get{
			return subject.transform.position;
		}
	}
	private void AdjustTab(MessagePosition position){
		// Flips the tab horizontally and vertically so it points back toward the subject.
		tabRectTransform.localScale = new Vector3(position.LeftSide ? 1 : -1, position.UpSide ? 1 : -1, 1); 
		
		Vector3 subjectPosition = SubjectPosition;
		
		float dif = (position.LeftSide ? Margin : -Margin) / 100f;
		
		
		float newXPos = subjectPosition.x + dif;
		
		
		// Places the tab in world space first, Margin/100 units toward the balloon's interior,
		// then reads the resulting anchored x so it can be clamped inside the balloon's edges.
		tabRectTransform.position = new Vector2(newXPos, tabRectTransform.position.y);
		
		
		float minXPos = -position.HalfMessageSize.x + Margin;
		float maxXPos = position.HalfMessageSize.x - Margin;
		
		float messageXPosition = Mathf.Clamp(tabRectTransform.anchoredPosition.x, minXPos, maxXPos);
		
		float yPos = TabYCorrection - position.HalfMessageSize.y;
		
		// When the balloon is narrower than four margins, the tab uses a fixed ±Margin instead of
		// the clamped x. Its y sits 6 units inside the lower edge when the balloon is above the
		// subject, and is mirrored when below.
		tabRectTransform.anchoredPosition = new Vector2(maxXPos < Margin ? position.LeftSide ? -Margin : Margin : messageXPosition, position.UpSide ? yPos : -yPos);
	}
}
