using UnityEngine;
using System;

/// <summary>
/// 3D 오브젝트 랜더 텍스쳐. ntgui_mainbuttons.scc
/// </summary>
public class scRenderEvent : MonoBehaviour
{
    /// <summary>
    /// scRenderEvent - 부모 Texture 이벤트가 발생하여 플레이어블 캐릭터의 모델을 회전해야 한다면 <br>
    /// Static 부모 개체를 m_kMainEvent에 넣어준다. 그러면 모든 Scene에서 만들어지는 3D Render Object가 턱 맞아 돌아간다.
    /// </summary>
    [NonSerialized]
    public scRenderEvent m_kMainEvent;

    public GameObject    renderObject;

    // 터치한 지점에 대한 값 값으로 Delta가 들어온다
    public float         fAccumulatePos;

    // 실제 회전값으로 Delta 에서 변화된다
    public float         angle;
    public float         speed = 5f;
    public float         scale = 180;
    protected float      maxValue = 5f;

    Transform            mTrans;
    Quaternion           mStart;
    bool                 bRotate;
    Vector3              Startpos = Vector3.zero;

    void Start()
    {
        if (null != renderObject)
        {
            mTrans = renderObject.transform;
            mStart = mTrans.localRotation;
        }
    }

    /// <summary>
    /// 클릭 이벤트가 발생함
	/// 버튼에 scRenderEvent.StartRotate 이벤트를 달아주자
    /// </summary>
    public void StartRotate()
    {
        bRotate = true;
        Startpos = Input.mousePosition;
    }

	/// <summary>
    /// 클릭 이벤트가 발생함
	/// 버튼에 scRenderEvent.EndRotate 이벤트를 달아주자
	/// </summary>
    public void EndRotate()
    {
        bRotate = false;
    }

    /// <summary>
    /// 3D 객체 Reset. 인벤토리 등등 Player Object가 완전히 새로 만들어질 때 초기화 시켜준다.
    /// </summary>
    public void Reset()
    {
        fAccumulatePos = 0;
        angle = 0f;
    }

    void Update()
    {
        if (null == renderObject)
            return;

        if (bRotate)
        {
            // 이 프레임에 터치가 발생한 좌표
            Vector3 tmp = Input.mousePosition;
            // 변화값. 클릭위치의 변화값을 뽑아낸다
            float temp = (tmp.x - Startpos.x) * 0.02f;

            Startpos = tmp;

            fAccumulatePos += temp;

            // The dragging instance pushes its value to the main event. Idle instances pull from
            // it, so they follow.
            if (m_kMainEvent != null)
                m_kMainEvent.fAccumulatePos = fAccumulatePos;
        }
        else
        {
            if (m_kMainEvent != null)
                fAccumulatePos = m_kMainEvent.fAccumulatePos;
        }


        // 자연스러운 고개돌려주기 애니메이션을 위함
        float rotSpeed = Time.deltaTime * speed;

        // transform.localScale.x 는 기본 스크린 배율을 의미한다. (디자인할때 기본으로 만드는 비율 증감값)
        float rotpos = (fAccumulatePos) / base.transform.localScale.x * scale;

        // The angle eases toward the target at speed * deltaTime per frame, instead of snapping to
        // it.
        angle = Mathf.Lerp(angle, rotpos, rotSpeed);

        mTrans.localRotation = mStart * Quaternion.Euler(0, -angle, 0);
    }
}
