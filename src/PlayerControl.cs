/*
 * Turns screen clicks the UI does not take into orders for the controlled entity. A click first
 * tries to pick a live enemy under the cursor and target it, along with followers set to
 * TargetAttack. If no enemy is hit and the entity can move, it finds the nearest terrain hit and
 * moves there. Followers are sent along when troop control is on, and the pick mark effect plays.
 * Target must be set before clicks do anything.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerControl : MonoBehaviour {	
    private Entity              contronlTargetEntity_       = null;
    public Entity Target { get { return contronlTargetEntity_; } set { contronlTargetEntity_ = value; } }

    private Collider[]          colliders_                  = null;
    private RaycastHit          hitInfo_                    = new RaycastHit();

    void Start()
    {
        // Registers this object as NGUI's fall-through receiver, so clicks that hit no widget
        // reach OnClick.
        UICamera.fallThrough = gameObject;
        
        // Scene colliders are cached once here. Colliders created later are never tested by
        // terrain picking, and destroyed ones compare equal to null and are skipped.
        colliders_ = FindObjectsOfType(typeof(Collider)) as Collider[];
    }

    void OnClick()
    {
        if (!IsValid())
        {
            return;
        }

        // Ray
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

        // Enemy picking takes priority; terrain movement only runs when no enemy was hit.
        if (EnemyEntityPicking(ray))
		{
			return;
		}

        if (!contronlTargetEntity_.IsMovableState())
        { // 도착지점을 계산하여 이동하는 것이므로 이런 상황에서는 무시한다.
            return;
        }

        TerrainPicking(ray);
    }

    /// <summary>
    /// Clicks are ignored before the game starts, in PVP, Intro and NweGPVP modes, and when no
    /// entity is controlled.
    /// </summary>
    bool IsValid()
    {
        if (!GameManager.g_bGameStart)
            return false;

        switch (GameManager.g_eGameMode)
        {
            case eGAMEMODE.PVP:
            case eGAMEMODE.Intro:
            case eGAMEMODE.NweGPVP:
            
                return false;
        }

        if (null == contronlTargetEntity_)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Takes the first qualifying enemy, in FindEntities order, whose collider the ray hits; this
    /// is not necessarily the nearest one.
    /// </summary>
    bool EnemyEntityPicking(Ray ray)
    {
        if (!contronlTargetEntity_.IsPossibleTargetingState())
        { // 도착지점을 계산하여 이동하는 것이므로 이런 상황에서는 무시한다.
            return false;
        }

        List<Entity> entityList = GameManager.instance.FindEntities();

        if (null == entityList)
        {
            return false;
        }

        foreach (Entity entity in entityList)
        {
            if (entity.IsDead)
            { // 죽었으면 패스.
                continue;
            }

            if (null == entity.ModelCollider)
            { // 일단은 이런 경우에는 서버 데이터에 문제가 있으므로 체크하지 않는다. (때리고 때려지고 할 수가 없으므로)
                continue;
            }

            if (!contronlTargetEntity_.IsEnemy(entity))
            {   // 적이 아니다.
                continue;
            }

            if (!entity.ModelCollider.Raycast(ray, out hitInfo_, Mathf.Infinity))
            {   // 히트 하지 않았다.
                continue;
            }

            SetTargetting(entity);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Uses the same filters as EnemyEntityPicking but skips the targeting-state check and changes
    /// no target. Returns null when nothing is hit. Target must be set, since IsEnemy is called on
    /// it.
    /// </summary>
    public Entity GetEnemyEntityPicking()
    {
        // Ray
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

        Entity targetEntity = null;

        List<Entity> entityList = GameManager.instance.FindEntities();

        if (null == entityList)
        {
            return null;
        }

        foreach (Entity entity in entityList)
        {
            if (entity.IsDead)
            { // 죽었으면 패스.
                continue;
            }

            if (null == entity.ModelCollider)
            { // 일단은 이런 경우에는 서버 데이터에 문제가 있으므로 체크하지 않는다. (때리고 때려지고 할 수가 없으므로)
                continue;
            }

            if (!contronlTargetEntity_.IsEnemy(entity))
            {   // 적이 아니다.
                continue;
            }

            if (!entity.ModelCollider.Raycast(ray, out hitInfo_, Mathf.Infinity))
            {   // 히트 하지 않았다.
                continue;
            }

            targetEntity = entity;
            break;
        }

        return targetEntity;
    }

    /// <summary>
    /// Followers whose strategy is not TargetAttack keep their own targets. Null or dead followers
    /// are skipped.
    /// </summary>
    void SetTargetting(Entity checkEntity)
    {
        contronlTargetEntity_.SetTarget(checkEntity, true, false);
        if (contronlTargetEntity_.IsMovableState())
        {
            contronlTargetEntity_.ChangeState(Entity.State.Approach, true, false);
        }

        // 팔로어들도 다 타겟회해버리기.
        int friendCnt = contronlTargetEntity_.m_friends.Count;
        for (int i = 0; i < friendCnt; ++i)
        {
            Entity friend = contronlTargetEntity_.m_friends[i];

            if (null == friend)
            {
                continue;
            }

            if (friend.IsDead)
            {
                continue;
            }

            if (friend.BattleStrategy == BattleStrategy.TargetAttack)
            {
                friend.SetTarget(checkEntity, true, false);
                if (friend.IsMovableState())
                {
                    friend.ChangeState(Entity.State.Approach, true, false);
                }
            }
        }
    }

    /// <summary>
    /// Keeps the closest hit by distance from the ray origin, ignoring trigger colliders and any
    /// collider carrying an Entity component. If bestDistance is still Infinity, nothing was hit,
    /// so neither the move nor the effect happens.
    /// </summary>
    void TerrainPicking(Ray ray)
    {
        if (null == colliders_)
        {
            return;
        }

        int iColliders = colliders_.Length;
        if (0 >= iColliders)
        {
            return;
        }

        Vector3 targetPosition = Vector3.zero;
        float bestDistance = Mathf.Infinity;
        for (int i = 0; i < iColliders; ++i)
        {
            Collider collider = colliders_[i];
            if (null == collider)
            {
                continue;
            }

            if (collider.isTrigger)
            {
                continue;
            }

            if (null != collider.GetComponent<Entity>())
            {
                continue;
            }

            if (collider.Raycast(ray, out hitInfo_, Mathf.Infinity))
            {
                float distance = Vector3.Distance(ray.origin, hitInfo_.point);
                if (distance < bestDistance)
                {
                    targetPosition = hitInfo_.point;
                    bestDistance = distance;
                }
            }
        }

        if (bestDistance != Mathf.Infinity)
        {
            SetMoveToPickingPosition(targetPosition);
            SetTerrainPickingEffect(targetPosition);
        }


    }

    void SetMoveToPickingPosition(Vector3 targetPosition)
    {
        contronlTargetEntity_.SetTarget(null, false, false);
        contronlTargetEntity_.Move(targetPosition, true, false, true);


        // Followers move with the leader only when troop control is enabled. They get a reserved
        // move to the same point rather than a direct Move call.
        if (GameManager.instance.UseTroopControl)
        {
            int friendCnt = contronlTargetEntity_.m_friends.Count;
            for (int i = 0; i < friendCnt; ++i)
            {
                Entity friend = contronlTargetEntity_.m_friends[i];

                if (null == friend)
                {
                    continue;
                }

                if (friend.IsDead)
                {
                    continue;
                }

                friend.ReserveMove2Position(targetPosition);
            }
        }
    }

    /// <summary>
    /// Reuses the single pick mark object. It is moved to the point raised by
    /// terrainPickMarkRadiusFactor, then Clear and Play restart the effect from the start even if
    /// it was still playing.
    /// </summary>
    void SetTerrainPickingEffect(Vector3 targetPosition)
    {
        if (null == GameManager.instance.terrainPickMark)
        {
            return;
        }

        ParticleSystem particleSystem = GameManager.instance.terrainPickMark.GetComponent<ParticleSystem>();
        if (null == particleSystem)
        {
            return;
        }
        targetPosition.y += GameManager.instance.terrainPickMarkRadiusFactor;

        particleSystem.transform.position = targetPosition;

        particleSystem.gameObject.SetActive(true);
        particleSystem.Clear();
        particleSystem.Play();


    }
}
