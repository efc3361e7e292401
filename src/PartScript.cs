using UnityEngine;
using System.Collections;

/// <summary>
/// One part of a form. Its mark is an angle in degrees about z, counted from +x; on the orbit the
/// part lies flat in the xy plane, FormsManager.circleRadius from the origin, so FormScript's hit
/// test (Vector3.Angle of its position and GetFlatPos) is how far it is from its mark.
/// </summary>
public class PartScript : MonoBehaviour
{
	public Transform trans;
	public Renderer rend;
	public GameObject highlightObject;

	public Vector3 orbitRotationEuler;	// the middle's turn while this part is being placed
	public Vector3 shadowScaleTarget = Vector3.one;
	public float angle;
	public float angleForSong;
	public Vector3 orbitFlatPos;	// the mark as a unit vector
	public float angleRandom;	// the mark in a two-player game
	public bool isClaimAnim;
	public bool isRotateAnim;

	[SerializeField] private FormScript form;
	[SerializeField] private int id;
	[SerializeField] private Vector3 startPos;	// assembled pose under the middle
	[SerializeField] private Quaternion startRot;
	[SerializeField] private Vector3 startScale;
	private Transform orbit;
	private Vector3 orbitDir;	// where on the orbit, in the orbit's own space

	public void Init	(FormScript _form, int _id, GameObject highlight = null)
	{
		form = _form;
		id = _id;
		highlightObject = highlight;
		trans = transform;
		rend = GetComponent<Renderer>();
		startPos = trans.localPosition;
		startRot = trans.localRotation;
		startScale = trans.localScale;
	}

	public void Reset	(Transform parent)
	{
		StopAnims();
		trans.parent = parent;
		SetPose();
	}

	public void SetActive	(bool state)
	{
		gameObject.SetActive(state);
		if(highlightObject != null) {
			highlightObject.SetActive(state);
		}
	}

	public float GetAngle	()
	{
		return MultiplayerNetworkingManager.Instance.IsConnected() ? angleRandom : angle;
	}

	public void SetRandomAngle	(float a)
	{
		angleRandom = a;
	}

	public Vector3 GetFlatPos	()
	{
		return OnCircle(GetAngle()) * FormsManager.Instance.circleRadius;
	}

	/// <summary>
	/// With an orbitParent (play): onto it at the previous part's mark (the first part 90 degrees
	/// before its own), returning the way the orbit must turn (+1 counter-clockwise) to bring the
	/// part to its mark the shorter way. Without (editor): onto the form's orbit at its own mark,
	/// or in3D where its place points when the middle is turned by orbitRotationEuler.
	/// </summary>
	public int MoveToOrbit	(bool in3D, Transform orbitParent = null, bool withAnim = false, bool addRandomAngle = false)
	{
		float mark = GetAngle();
		float start = mark;
		int direction = 1;
		if(orbitParent != null) {
			start = id > 0 ? form.parts[id-1].GetAngle() : mark - 90f;
			float delta = Mathf.DeltaAngle(start, mark);
			direction = delta < 0 ? -1 : 1;
			if(addRandomAngle) {
				start -= direction * Random.Range(0f, Mathf.Min(60f, 180f - Mathf.Abs(delta)));
			}
		} else {
			orbitParent = form.orbitParent;
		}
		StopAnims();
		SetActive(true);
		orbit = orbitParent;
		trans.parent = orbit;
		// turned so that it is seen as in its place once the orbit has brought it to its mark
		trans.rotation = Quaternion.Euler(0, 0, start - mark) * form.trans.rotation * Quaternion.Euler(orbitRotationEuler) * startRot;
		trans.localScale = Vector3.Scale(startScale, form.middleParent.localScale);
		Vector3 dir = OnCircle(start);
		if(in3D) {
			Vector3 place = Quaternion.Euler(orbitRotationEuler) * startPos;
			if(place.magnitude > 0.001f) {
				dir = place.normalized;
			}
		}
		orbitDir = orbit.InverseTransformPoint(orbit.position + dir);
		isRotateAnim = withAnim;
		if(withAnim) {
			StartCoroutine("ShowAnim");
		} else {
			PlaceOnOrbit(FormsManager.Instance.circleRadius);
		}
		return direction;
	}

	// Slides in from further out; starts the form turning at showAnimFireFactore unless a failed
	// tap has cleared isRotateAnim.
	IEnumerator ShowAnim	()
	{
		FormsManager fm = FormsManager.Instance;
		float f = 0;
		bool fired = false;
		while(isRotateAnim) {
			if(!fired && (f >= fm.showAnimFireFactore || f >= 1)) {
				fired = true;
				if(fm.currentPanelType == PanelType.GAMEPLAY) {	// if paused meanwhile, the counter starts it
					form.StartRotate();
				}
			}
			if(f >= 1) {
				PlaceOnOrbit(fm.circleRadius);
				isRotateAnim = false;
				yield break;
			}
			PlaceOnOrbit(fm.circleRadius + fm.partAnimShowDistance * (1 - (fm.partAnimShow != null ? fm.partAnimShow.Evaluate(f) : f)));
			yield return null;
			f = Mathf.Clamp01(f + Time.smoothDeltaTime * fm.partAnimShowSpeed);
		}
	}

	void PlaceOnOrbit	(float radius)
	{
		trans.position = (orbit.TransformPoint(orbitDir) - orbit.position).normalized * radius;
	}

	/// <summary>
	/// Takes the part off the orbit into its place under middleParent; it throws a coin.
	/// </summary>
	public void ClaimTo	(Transform middleParent)
	{
		StopAnims();
		trans.parent = middleParent;
		FormsManager.Instance.ShowDolarAnim();
		if(gameObject.activeInHierarchy) {
			isClaimAnim = true;
			StartCoroutine("ClaimAnim");
		} else {
			SetPose();
		}
	}

	IEnumerator ClaimAnim	()
	{
		Vector3 pos = trans.localPosition;
		Quaternion rot = trans.localRotation;
		Vector3 scale = trans.localScale;
		float f = 0;
		while(f < 1) {
			f = Mathf.Clamp01(f + Time.smoothDeltaTime * 3f * FormsManager.Instance.partAnimClaimSpeed);
			float e = f * f * (3f - 2f * f);
			trans.localPosition = Vector3.Lerp(pos, startPos, e);
			trans.localRotation = Quaternion.Lerp(rot, startRot, e);
			trans.localScale = Vector3.Lerp(scale, startScale, e);
			yield return null;
		}
		isClaimAnim = false;
	}

	void StopAnims	()
	{
		StopCoroutine("ShowAnim");
		StopCoroutine("ClaimAnim");
		isRotateAnim = false;
		isClaimAnim = false;
	}

	void SetPose	()
	{
		trans.localPosition = startPos;
		trans.localRotation = startRot;
		trans.localScale = startScale;
	}

	static Vector3 OnCircle	(float a)
	{
		a *= Mathf.Deg2Rad;
		return new Vector3(Mathf.Cos(a), Mathf.Sin(a), 0);
	}

	static float FlatAngle	(Vector3 v)
	{
		return Mathf.Atan2(v.y, v.x) * Mathf.Rad2Deg;
	}

	//  EDITOR
	// The part stands in its assembled place, the middle not turned.
	public void CalculateOrbitPos_EDITOR	(Transform formTransform)
	{
		SetNewAngle_EDITOR(FlatAngle(Quaternion.Euler(orbitRotationEuler) * formTransform.InverseTransformPoint(trans.position)));
	}

	public void RefreshDefaultOrbitRotation_EDITOR	()
	{
		orbitRotationEuler = Vector3.zero;
		RefreshOrbitRotationPrefs_EDITOR();
	}

	// The mark again from orbitRotationEuler (a song's angles are then lost).
	public void RefreshOrbitRotationPrefs_EDITOR	()
	{
		SetNewAngle_EDITOR(FlatAngle(Quaternion.Euler(orbitRotationEuler) * startPos));
	}

	public void SetNewAngle_EDITOR	(float a)
	{
		angle = (a % 360f + 360f) % 360f;
		orbitFlatPos = OnCircle(angle);
	}

	// 0: the middle turned by orbitRotationEuler; else also turned about z so that the part's place
	// points at its mark.
	public Quaternion GetOrbitRotate_EDITOR	(int type)
	{
		Quaternion rot = Quaternion.Euler(orbitRotationEuler);
		if(type == 0) {
			return rot;
		}
		return Quaternion.Euler(0, 0, angle - FlatAngle(rot * startPos)) * rot;
	}
}
