/*
 * Stores a free-text note on a GameObject, edited in the Inspector.
 */
using UnityEngine;

public class CommentComponent : MonoBehaviour
{
    /// <summary>
    /// The Inspector shows a text box between 3 and 50 lines tall.
    /// </summary>
    [TextArea(3, 50)]
    public string Comment;
}
