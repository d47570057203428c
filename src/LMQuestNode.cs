/*
 * Holds the UI references for one quest entry: character image, name, story, reward, image and
 * state object.
 */
using UnityEngine;
using UnityEngine.UI;

public class LMQuestNode : MonoBehaviour
{
  public Image              _char  = null;
  public Text               _name  = null;
  public Text               _story = null;
  public Text               _reward = null;
  public Image              _image = null;
  public GameObject         _state = null;
}
