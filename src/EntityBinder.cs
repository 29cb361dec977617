using UnityEngine;

public class EntityBinder : MonoBehaviour {

	private Entity bindEntity;
	/// <summary>
	/// Passed to CalculateHitPosition to choose the attach point on the bound entity.
	/// </summary>
	public int hitPos = 3;   // 바인딩될 오브젝트의 상하좌우 계산

	public bool binderPosition = true;            // 바인딩될 오브젝트에 위치적용 유무
	public bool binderRotate = true;					    // 바인딩될 오브젝트에 회전값을 적용할지 여부

	public Entity BindEntity {
		get {
			return bindEntity;
		}

		set {
			bindEntity = value;
		}
	}

	void Start () {
		if (bindEntity != null) {
			if (binderPosition) {
				this.transform.position = bindEntity.CalculateHitPosition(hitPos);
			}
			if (binderRotate) {
				this.transform.rotation = bindEntity.transform.rotation;
			}
		}
	}

	/// <summary>
	/// Position and rotation follow in LateUpdate, so they track the entity after its movement this
	/// frame.
	/// </summary>
	void LateUpdate() {
		if (bindEntity != null) {
			if (binderPosition) {
				this.transform.position = bindEntity.CalculateHitPosition(hitPos);
			}
			if (binderRotate) {
				this.transform.rotation = bindEntity.transform.rotation;
			}
		
			// 착지하였을때까지 따라옴 사라진거는 한번만 체크
			if (bindEntity.m_bDieAnimationEnd == true) {
				bindEntity = null;
			}

		}
	}
}
