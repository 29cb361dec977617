/*
 * Renders a floating damage number or a Miss label above an Entity and animates it. SetDamageCnt,
 * which needs the object already parented to the entity, builds one sprite per digit or a Miss
 * label, plus a critical label when isCritical. Colors depend on whether the attacker shares the
 * player's team. Update grows and shrinks the scale over the size times, drifts it upward after
 * fMoveTime, turns it toward the camera and destroys it after fDestroyTime. Scales are divided by
 * the parent's lossy scale so the size does not follow the entity's scale.
 */
using UnityEngine;

public class scDamageScore : MonoBehaviour
{
    public Vector3 StaticAddPos = new Vector3(0, 2.5f, 0);
    public Vector3 StaticScale1 = new Vector3(0.4f, 0.8f, 1);

    public float numberSpace = 3.0f;
    public float maxSize = 3;
    public float fMoveTime = 0.3f;
    public float fMoveYValue = 0.01f;
    public float fDestroyTime = 1.0f;
    public float fStartRandomX = 0.5f;
    public float fMoveRandomX = 0.3f;
    public float globalCriticalScale = 1.5f;

    public UISprite prefebImg;
    public Transform prefabMiss;
    Vector3 StaticScale2;
    protected Entity Obj;
    float fWaitY = 0.0f;
    float elapsedTime = 0;
    public float fSizeUpTime = 0.0f;
    public float fSizeMaintainTime=0.0f;
    public float fSizeDownTime = 0.0f;
    float fAddMoveX = 0;
    public Transform prefabCritical;
    public Vector3 criticalOffset;
    public Vector3 criticalScale;
    public Vector3 missScale;
    public Color troopsNormalColor;
    public Color troopsCriticalColor;
    public Color enemyNormalColor;
    public Color enemyCriticalColor;

    public bool useAlphaTween = false;
    public float alphaDelayRatio;

    public void SetDamageCnt(int nDamageCount, Entity attacker, bool isCritical)
    {
        // Colors fall back to the player's side when the attacker, GameManager or its player is
        // missing.
        bool playerIsAttacker = true;

        if (attacker != null &&
            GameManager.instance != null &&
            GameManager.instance.player != null)
        {
            playerIsAttacker = attacker.team == GameManager.instance.player.team;
        }
        
        // Without an Entity parent the object destroys itself. Without hitTransform_high it
        // returns before building any image.
        Obj = ((Entity)transform.parent.GetComponent<Entity>());
        if (Obj == null)
        {
            Destroy(gameObject);
            return;
        }
        if (Obj.hitTransform_high == null)
            return;
        StaticAddPos = Obj.hitTransform_high.transform.localPosition + StaticAddPos;

        Vector3 randomStartPos = transform.position;
        randomStartPos.x = Random.Range(randomStartPos.x - fStartRandomX, randomStartPos.x + fStartRandomX);
        transform.localPosition = randomStartPos;

        Vector3 parentScale = Obj.transform.lossyScale;
        // For example, StaticScale1 (0.4, 0.8, 1) under a parent with lossy scale (2, 2, 1) gives
        // (0.2, 0.4, 1), so the world size stays 0.4 by 0.8.
        float scale_x = StaticScale1.x / parentScale.x;
        float scale_y = StaticScale1.y / parentScale.y;
        float scale_z = StaticScale1.z / parentScale.z;
        
        StaticScale2 = new Vector3(scale_x, scale_y, scale_z);
        transform.localScale = StaticScale2;
        if (nDamageCount > 0)
        {
            string strDamage = string.Format("{0}", nDamageCount);
            for (int i = 0; i < strDamage.Length; i++)
            {
                // Each character maps to a sprite name, e.g. 7 gives Num_7, so the atlas needs
                // Num_0 to Num_9.
                string numImgName = "Num_" + strDamage[i];

                // For 123 with numberSpace 3, the offsets are 4.5, 1.5 and -1.5. The first digit
                // sits on positive x, mirrored by the 180-degree Y rotation below.
                float xPos = (((float)strDamage.Length / 2.0f) - i) * numberSpace;
                Vector3 posOffset = new Vector3(xPos, 0, 0);
                GameObject NewImgObject = Instantiate(prefebImg.gameObject, Vector3.zero, Quaternion.identity) as GameObject;
                NewImgObject.name = "img_" + i;
                NewImgObject.transform.parent = transform;
                NewImgObject.transform.localPosition = posOffset;
                NewImgObject.transform.localRotation = Quaternion.AngleAxis(180.0f, Vector3.up);
                NewImgObject.transform.localScale = new Vector3(0.3f, 0.3f, 1);
                NewImgObject.GetComponent<UISprite>().spriteName = numImgName;

                Color vColor = Color.white;

                if (playerIsAttacker)
                {
                    if (isCritical)
                        vColor = troopsCriticalColor;
                    else
                        vColor = troopsNormalColor;
                }
                else
                {
                    if (isCritical)
                        vColor = enemyCriticalColor;
                    else
                        vColor = enemyNormalColor;
                }

                NewImgObject.GetComponent<UISprite>().color = vColor;

                NewImgObject.SetActive(true);

                if (useAlphaTween)
                {
                    // The fade to zero alpha lasts fDestroyTime and starts after fDestroyTime *
                    // alphaDelayRatio, e.g. 1.0 and 0.5 start it at 0.5 s.
                    var tween = TweenAlpha.Begin(NewImgObject, fDestroyTime, 0.0f);
                    tween.delay = fDestroyTime * alphaDelayRatio;
                }
            }
        }
        else
        {
            // A count of zero or less shows the Miss label instead of digits.
            Transform missImage = Instantiate(prefabMiss, Vector3.zero, Quaternion.identity) as Transform;
            if (missImage != null)
            {
                missImage.parent = transform;
                missImage.localPosition = Vector3.zero;
                missImage.localRotation = Quaternion.AngleAxis(180.0f, Vector3.up);
                missImage.localScale = missScale;
                UILabel lbl = missImage.GetComponent<UILabel>();

                if (lbl != null)
                {
                    lbl.text = StringManager.GetGameMessage(eGameMessage.BATTLE_TEXT_00001); //Miss
                }
            }

            // A miss never shows the critical label.
            isCritical = false;

            if (useAlphaTween)
            {
                var tween = TweenAlpha.Begin(missImage.gameObject, fDestroyTime, 0.0f);
                tween.delay = fDestroyTime * alphaDelayRatio;
            }
        }

        // The horizontal drift is chosen once here and applied every frame in Update.
        fAddMoveX = Random.Range(-fMoveRandomX, fMoveRandomX);
        elapsedTime = 0;

        if (isCritical)
        {
            transform.localScale *= globalCriticalScale;

            Transform CriticalImage = Instantiate(prefabCritical) as Transform;
            if (CriticalImage != null)
            {
                CriticalImage.parent = transform;
                CriticalImage.localPosition = criticalOffset;
                CriticalImage.localRotation = Quaternion.AngleAxis(180.0f, Vector3.up);
                CriticalImage.localScale = criticalScale;

                UILabel lbl = CriticalImage.GetComponent<UILabel>();

                if (lbl != null)
                {
                    if (playerIsAttacker)
                        lbl.color = troopsCriticalColor;
                    else
                        lbl.color = enemyCriticalColor;

                    lbl.text = StringManager.GetGameMessage(eGameMessage.BATTLE_TEXT_00002); //외부에서 설정해도 되며 여기서 설정해도 됨.
                }

                if (useAlphaTween)
                {
                    var tween = TweenAlpha.Begin(CriticalImage.gameObject, fDestroyTime, 0.0f);
                    tween.delay = fDestroyTime * alphaDelayRatio;
                }
            }
        }

        // The final start position is the hit point plus the configured offset, replacing the
        // random x set above.
        transform.localPosition = StaticAddPos;
    }

    void Update()
    {
        // While RecvGlobalValue.g_ViewTestCode is false the object is deactivated, and Unity then
        // stops calling Update on it.
        gameObject.SetActive(RecvGlobalValue.g_ViewTestCode);

        if (Obj == null)
        {
            Destroy(gameObject);
            return;
        }
        // 시간이 지나면 위로 슝
        elapsedTime += Time.deltaTime;

        if (elapsedTime > fMoveTime)
        {
            // After fMoveTime, the rise grows by fMoveYValue per second.
            fWaitY += fMoveYValue * Time.deltaTime;
        }

        // 커졌다 작아지기
        if (elapsedTime < fSizeUpTime)
        {
            float t = elapsedTime;
            // This step grows the scale from 1 to maxSize, e.g. fSizeUpTime 0.1, maxSize 3 and
            // elapsed 0.05 give a factor of 2.
            float partsSize = Mathf.Lerp(1.0f, maxSize, t / fSizeUpTime);
            transform.localScale = StaticScale2 * partsSize;
        }
        else if (elapsedTime < fSizeMaintainTime) // 큰 시간
        {
            //유지
        }
        else if (elapsedTime < fSizeDownTime)
        {
            // The size times are absolute times, so fSizeUpTime, fSizeMaintainTime and
            // fSizeDownTime must increase. With all three at 0, only the final branch runs and the
            // base scale stays.
            float t = elapsedTime - fSizeMaintainTime ;
            float partsSize = Mathf.Lerp(maxSize, 1.0f, t / (fSizeDownTime -fSizeMaintainTime));
            transform.localScale = StaticScale2 * partsSize;
        }
        else
        {
            transform.localScale = StaticScale2;
        }

        transform.localPosition = StaticAddPos + new Vector3(fAddMoveX, fWaitY, 0.0f);

        if (GameManager.instance != null && GameManager.instance.ObjMainCam != null)
        {
            if (RecvGlobalValue.g_iOptionCameraRotate == 1)
            {
                // Camera-rotate option 1 faces the label along the camera's forward direction.
                transform.rotation = Quaternion.LookRotation(-Camera.main.transform.forward);
            }
            else
            {
                // The look target keeps the object's x but takes the camera's y and z, so the
                // label turns only about its x axis.
                Vector3 CamTrans = GameManager.instance.ObjMainCam.transform.position;
                Vector3 MyTrans = this.transform.position;
                MyTrans.z = CamTrans.z;

                MyTrans.y = CamTrans.y;
                this.transform.LookAt(MyTrans, Vector3.up);
            }
        }

        // 시간이 지나면 죽는다.
        if (elapsedTime > fDestroyTime)
        {
            Destroy(gameObject);
        }
    }
}
