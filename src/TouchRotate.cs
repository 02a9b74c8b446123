using UnityEngine;

public class TouchRotate : MonoBehaviour {

	public enum RotationType { TOUCH, MOUSE }
	public enum Axis { VERTICAL, HORIZONTAL}

	private Vector3 lastPos=Vector3.zero;

	public Transform platform;
	public bool autorotation;
	public float TouchSpeed;
	public float AutoSpeed;

	public RotationType type;
	public Axis axis;

	private static TouchRotate _main;
	public static TouchRotate main
	{
		get
		{
			return _main;
		}
	}

	// Use this for initialization
	void Start () {
		// Unity's object comparison treats a destroyed instance as false, so a later one can claim
		// the slot. A duplicate removes only this component, not its GameObject.
		if (_main == false) { 
			_main = this;
		} else {
			Destroy (this);
		}
	}
	
	/// <summary>
	/// Runs once per physics step, so speeds are degrees per step. For example, AutoSpeed 0.5 at 50
	/// steps per second gives 25 degrees per second.
	/// </summary>
	void FixedUpdate () {
		MainMethod ();
	}

	// A press can fall on a frame with no physics step, so its start point is also taken here.
	void Update () {
		if (Input.GetMouseButtonDown (0)) {
			lastPos = Input.mousePosition;
		}
	}

	// Метод, который проверяет какой тип управления  и делает выбор
	// Сначала смотрим если тип управления мышкой, то проверяем  зажали мы кнопку или нет, если зажали поворачиваем машину, если нет запускаем автоповорот 
	// Если тип управления тачом, проверяем тачи на экран, если их 1,  то крутим машину, если их несколько то запускаем автоповорот 
	void MainMethod()
	{
		switch (type) {	
		case RotationType.MOUSE:
			if (Input.GetMouseButtonDown(0)||Input.GetMouseButton(0)) 
			{
				Mouse (); 
			} else 
			{
				Auto ();
			}
			break;
		case RotationType.TOUCH:
			// Zero fingers or two or more fall through to auto rotation.
			if (Input.touchCount == 1) 
			{
				Touch ();
			} else 
			{
				Auto ();
			}
			break;
		}
	}

	private void Touch()
	{
		float move=0;
		Touch m_Touch = Input.GetTouch (0);
		// A finger held still neither drags nor auto-rotates.
		if (Input.GetTouch (0).phase == TouchPhase.Moved) 
		{
			if (ChangeItem.CarTransform == null) {
				return;
			}
			switch (axis) {
			case Axis.HORIZONTAL:
				float magnitude = (new Vector3(m_Touch.deltaPosition.x,0,0) - new Vector3(ChangeItem.CarTransform.transform.position.x,0,0)).magnitude;
				if (magnitude > 0) {
					float sign = Mathf.Sign(m_Touch.deltaPosition.x - ChangeItem.CarTransform.transform.position.x);
					if (sign > 0 || sign < 0){
						move = m_Touch.deltaPosition.x * -1 * TouchSpeed;
					} 
				}
				ChangeItem.CarTransform.transform.Rotate (0, move, 0, Space.Self);
				platform.Rotate (0, move, 0, Space.Self);
				break;
			case Axis.VERTICAL:
				float magnitude2 = (new Vector3(0,m_Touch.deltaPosition.y,0) - new Vector3(0,ChangeItem.CarTransform.transform.position.y,0)).magnitude;
				if (magnitude2 > 0) {
					float sign = Mathf.Sign(m_Touch.deltaPosition.y - ChangeItem.CarTransform.transform.position.y);
					if (sign > 0 || sign < 0) {
						move = m_Touch.deltaPosition.y * -1 * TouchSpeed;
					}
				}
				ChangeItem.CarTransform.transform.Rotate (move, 0, 0, Space.Self);
				platform.Rotate (move, 0, 0, Space.Self);
				break;
			}
		}
	}
		
	private void Mouse()
	{
		Vector3 fingerDelta = new Vector3 (0, 0, 0);
		float move=0;

		// The press frame only records the start point, so the first delta isn't taken from an
		// earlier drag.
		if (Input.GetMouseButtonDown (0)) 
		{
			lastPos = Input.mousePosition;
		}	
		else if (Input.GetMouseButton (0))
		{
			fingerDelta = Input.mousePosition - lastPos;
			int sign = 0;
			switch (axis)
			{
			case Axis.HORIZONTAL:
				if (fingerDelta.x > 0) {
					sign = -1;
				}
				if (fingerDelta.x < 0) {
					sign = 1;
				}
				break;
			case Axis.VERTICAL:
				if (fingerDelta.y > 0) {
					sign = 1;
				}
				if (fingerDelta.y < 0) {
					sign = -1;
				}
				break;
			}
			// The sign comes from the chosen axis and the size from the whole delta. A drag of
			// (30, -40) horizontally gives -50 × TouchSpeed.
			move = sign * fingerDelta.magnitude * TouchSpeed;
			RotateMain (move);
			lastPos = Input.mousePosition;
		}
	}

	private void Auto()
	{
		if (autorotation == true) 
		{
			RotateMain (AutoSpeed);
		}
	}

	private void RotateMain(float speed)
	{
		switch (axis)
		{
		case Axis.HORIZONTAL:
			// Returning before the platform turns keeps the car and stand aligned.
			if (ChangeItem.CarTransform == null)
				{
					return;
				}
			ChangeItem.CarTransform.Rotate (0, speed, 0);
			platform.Rotate (0, speed, 0, Space.Self);
			break;
		case Axis.VERTICAL:
			if (ChangeItem.CarTransform == null) 
			{
				return;
			}
			ChangeItem.CarTransform.Rotate (speed, 0, 0);
			platform.Rotate (speed, 0, 0, Space.Self);
			break;
		}
	}
}
