/*
 * Keeps the camera moving by itself each frame, in two ways. Follow mode holds a fixed offset to a
 * target on the ground plane. A move-to-point glide runs once and then calls a callback. Both run
 * from the same Update, and the glide runs after follow, so in a frame where both are active the
 * glide gets the last word. The instance found or created on first use is replaced by whichever
 * CameraManager runs Awake.
 */
using UnityEngine;

public class CameraManager : MonoBehaviour
{
	protected static CameraManager _instance;
	protected static CameraManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<CameraManager>();

				if(_instance == null)
				{
					GameObject obj = new GameObject();
					_instance = obj.AddComponent<CameraManager>();
					obj.name = _instance.GetType().ToString();
				}
			}
			return _instance;
		}
	}
	public static CameraManager getMe()
	{
		return Instance;
	}
	
	/// <summary>
	/// Taken from this object's own Camera in Awake, so this component must sit on the camera being
	/// moved.
	/// </summary>
	public Camera m_camera;
	
	private bool follow = false;
	private Vector3 offest;
	public GameObject FollowTarget;
	public bool GameIsEnd = false;
	
	private Vector3 curcamerapos; 
	/// <summary>
	/// Fraction of the remaining gap closed each frame, and also the arrival distance for the
	/// glide. For example, a gap of 10 units becomes 9 after one frame and 8.1 after the next.
	/// </summary>
	private float followrate = 0.1f;
	
	// ---- camera point move  ---- //
	private GameObject CameraMovePoint;
	private bool CameraMovePointIs = false;
	private Vector3 CurCameraMovepos;
	private System.Action CameraMoveFun;
	
	protected virtual void Awake()
	{
		_instance = this;
		m_camera = GetComponent<Camera>();
	}
	
	public void SetFollow(GameObject _target)
	{
		follow = true;
		FollowTarget = _target;
		// Offset is captured once, here. Later calls to setFollowSprite3D reuse it for the new
		// target.
		offest = _target.transform.position - m_camera.transform.position;
		GameIsEnd = false;
	}
	
	/// <summary>
	/// Swaps the target without re-measuring the offset and without turning follow on.
	/// </summary>
	public void setFollowSprite3D(GameObject _target)
	{
		FollowTarget = _target;
	}
	
	public void StopFollow()
	{
		follow = false;
	}
	
	void Update()
	{
		if(follow)
		{
			if(FollowTarget != null)
			{
				curcamerapos = FollowTarget.transform.position - offest;
				curcamerapos = Vector3.Lerp( m_camera.transform.position , curcamerapos , followrate );
				// Only x and z follow the target. The camera keeps its current height.
				m_camera.transform.position = new Vector3( curcamerapos.x , m_camera.transform.position.y , curcamerapos.z );
			}
		}
		CameraMovePointFun();
	}
	
	/// <summary>
	/// Snaps position and rotation at once. Follow stays on, so an active follow starts pulling the
	/// camera back on the next Update.
	/// </summary>
	public void SetCameraTransform( GameObject point )
	{	
		Vector3 pos = point.transform.position;
		m_camera.transform.position = pos;
		
		Vector3 rot = point.transform.eulerAngles;
		m_camera.transform.eulerAngles = rot;
	}
	
	/// <summary>
	/// Replaces any glide already in progress. The earlier callback is then never called.
	/// </summary>
	public void SetCameraMovePoint( GameObject point , System.Action fun )
	{
		CameraMovePoint = point;
		CameraMoveFun = fun;
		CameraMovePointIs = true;
	}
	
	private void CameraMovePointFun()
	{
		if(!CameraMovePointIs)
			return;
		
		CurCameraMovepos = CameraMovePoint.transform.position;
		// Unlike follow, the glide moves all three axes.
		CurCameraMovepos = Vector3.Lerp( m_camera.transform.position , CurCameraMovepos , followrate );
		
		m_camera.transform.position = new Vector3( CurCameraMovepos.x , CurCameraMovepos.y , CurCameraMovepos.z );
		// Arrival is checked after this frame's step. Once within 0.1 units the glide stops and
		// the callback runs exactly once. The point object has to stay alive until then, because
		// it is read every frame.
		if( Vector3.Distance( CurCameraMovepos , CameraMovePoint.transform.position ) <= followrate )
		{
			CameraMovePointIs = false;
			
			if(CameraMoveFun != null)
			{
				CameraMoveFun();
			}
		}
	}
}
