/*
 * Lets the player cycle through a fixed list of characters on the equipment screen. The left and
 * right button events from the view feed SwapLeft and SwapRight, and SetHero jumps straight to a
 * slot. Each switch hides the previous character's GameObject, shows the new one and raises
 * OnCharacterChange with the new list index. Init must run before any switch, because the current
 * character is unset until then.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[RequireComponent(typeof(CharacterEquipmentView))]
public class CharacterEquipment : MonoBehaviour
{
    [SerializeField]
    private CharacterEquipmentView _characterEquipmentView;
    [SerializeField]
    private List<CharacterEquipmentPersonal> _characters = new();

    private CharacterEquipmentPersonal _character;

    public CharacterEquipmentPersonal Character => _character;
    public List<CharacterEquipmentPersonal> Characters => _characters;

    public event EventHandler<int> OnCharacterChange;

    /// <summary>
    /// Picks the first list entry as the current character, so an empty list throws here.
    /// </summary>
    public void Init()
    {
        _character = _characters[0];
    }

    private void OnEnable()
    {
        // The view's handlers are added on enable and removed on disable, so re-enabling never
        // adds a second copy.
        _characterEquipmentView.onLeftButtonClick += SwapLeft;
        _characterEquipmentView.onRightButtonClick += SwapRight;
    }

    private void OnDisable()
    {
        _characterEquipmentView.onLeftButtonClick -= SwapLeft;
        _characterEquipmentView.onRightButtonClick -= SwapRight;
    }

    public void SwapRight(object sender, EventArgs e)
    {
        Character.gameObject.SetActive(false);
        // Moves forward and wraps past the end: with 3 characters, index 2 goes to 0.
        if (_characters.IndexOf(Character) + 1 < _characters.Count)
        {
            _character = _characters[_characters.IndexOf(Character) + 1];
        }
        else
        {
            _character = _characters[0];
        }

        Character.gameObject.SetActive(true);
        OnCharacterChange?.Invoke(this, _characters.IndexOf(_character));
    }

    public void SwapLeft(object sender, EventArgs e)
    {
        Character.gameObject.SetActive(false);
        // Moves back and wraps past the start: with 3 characters, index 0 goes to 2.
        if (_characters.IndexOf(Character) - 1 > -1)
        {
            _character = _characters[_characters.IndexOf(Character) - 1];
        }
        else
        {
            _character = _characters[_characters.Count() - 1];
        }

        Character.gameObject.SetActive(true);
        OnCharacterChange?.Invoke(this, _characters.IndexOf(_character));
    }

    /// <summary>
    /// The hero, the wife and the gremlin map to slots 0, 1 and 2; any other value is used directly
    /// as a list index.
    /// </summary>
    public void SetHero(int index)
    {
        switch (index)
        {
            case (int)game.E_PEOPLE_TYPE.E_HERO:
                index = 0;
                break;
            case (int)game.E_PEOPLE_TYPE.E_WIFE:
                index = 1;
                break;
            case (int)game.E_PEOPLE_TYPE.E_GREMLIN:
                index = 2;
                break;
        }
        Character.gameObject.SetActive(false);
        _character = _characters[index];
        Character.gameObject.SetActive(true);
        // Listeners get the mapped list slot, not the enum value that was passed in.
        OnCharacterChange?.Invoke(this, index);
    }
}
