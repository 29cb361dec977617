/*
 * Pops up a short text that faces the camera, scales along sizeGraph over durationTime seconds and
 * then deactivates itself. Start binds it to the parent Entity through an EntityBinder and cancels
 * the parent's scale. Update drives the size and facing each frame.
 */
using UnityEngine;

public class DurationEffectString : MonoBehaviour
{
    public float durationTime = 1f;
    public int hitPos = 2;
    public AnimationCurve sizeGraph = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.1f, 1f), new Keyframe(0.8f, 1f), new Keyframe(1f, 1.5f));

    private UILabel label;
    private float elapsedTime = 0f;

    private Vector3 scale = Vector3.one;

    void Start()
    {
        scale = transform.localScale;
        label = transform.FindChild("Label").GetComponent<UILabel>();

        if (transform.parent != null)
        {
            Entity entity = transform.parent.GetComponent<Entity>();
            if (entity)
            {
                EntityBinder binder = gameObject.AddComponent<EntityBinder>();
                binder.BindEntity = entity;
                binder.hitPos = hitPos;
                binder.binderRotate = false;
            }

            // Dividing by the parent's lossy scale keeps the text size independent of the parent.
            // For example, a parent scaled 2 turns a local scale of 1 into 0.5.
            scale.x /= transform.parent.lossyScale.x;
            scale.y /= transform.parent.lossyScale.y;
            scale.z /= transform.parent.lossyScale.z;
        }

        Quaternion rotation = Quaternion.AngleAxis(180f, Vector3.forward);
        transform.rotation = Quaternion.LookRotation(-Camera.main.transform.forward) * rotation;
    }

    void Update()
    {
        // Time does not advance while paused or focusing, so the text freezes at its current size.
        if (SkillFocusManager.IsFocusing() || GameManager.isPauseGame)
        {
            return;
        }

        if (elapsedTime > durationTime)
        {
            gameObject.SetActive(false);
            return;
        }

        // The ratio is clamped to 0-1 before sampling. With the default curve the text reaches
        // full size in the first tenth, holds, then swells to 1.5 at the end.
        float elapsedRatio = elapsedTime / durationTime;
        if (elapsedRatio > 1f)
        {
            elapsedRatio = 1f;
        }
        else if (elapsedRatio < 0f)
        {
            elapsedRatio = 0f;
        }

        float sizeFactor = sizeGraph.Evaluate(elapsedRatio);
        transform.localScale = scale * sizeFactor;

        Quaternion rotation = Quaternion.AngleAxis(180f, Vector3.forward);
        transform.rotation = Quaternion.LookRotation(-Camera.main.transform.forward) * rotation;

        elapsedTime += Time.deltaTime;
    }

    public void SetEffectString( string effectString )
    {
		if( label == null )
		{
			label = transform.FindChild("Label").GetComponent<UILabel>();
		}

		// effectString must name an eUIString member, because Enum.Parse throws on any other text.
		// The label is also looked up here in case this runs before Start.
		eUIString targetUIstring = (eUIString)System.Enum.Parse(typeof(eUIString),effectString);
		effectString = StringManager.GetUIString(targetUIstring);

        label.text = effectString;
    }
}
