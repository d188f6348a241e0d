/*
 * Sets a train part's broken and repaired sprites from _trainSprites, indexed by the numeric value
 * of _type, and names the attached InteractableObject's GameObject and its NameTitle after the
 * type. OnValidate refreshes it in the editor only when both renderers and that component are
 * present.
 */
using System.Collections.Generic;
using UnityEngine;

public class TrainSpriteSwapper : MonoBehaviour
{
    [SerializeField] private TrainPartType _type;
    [SerializeField] private List<TrainSprite> _trainSprites = new List<TrainSprite>();
    [SerializeField] private SpriteRenderer _breakState;
    [SerializeField] private SpriteRenderer _repairState;
    private Interactable.InteractableObject interactableObject;

    private void OnValidate()
    {
        interactableObject = GetComponent<Interactable.InteractableObject>();

        if (_breakState != null && _repairState != null && interactableObject != null)
        {
            SetSprite();
        }
    }

    public virtual void SetSprite()
    {
        // _trainSprites must follow the order of TrainPartType's values.
        var trainSprite = _trainSprites[(int)_type];

        _breakState.sprite = trainSprite._destroy;
        _repairState.sprite = trainSprite._repair;

        // Setting name on a component renames its GameObject; the format gives the enum member's
        // name.
        interactableObject.name = string.Format("{0}", _type);

        if(interactableObject != null)
            interactableObject.NameTitle = string.Format("{0}", _type);
    }
}
