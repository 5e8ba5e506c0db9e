/*
 * Platform that rigid bodies pass through from below or inside, but land on from above. Each fixed
 * step it first restores the collisions it disabled in the previous step. It then sweeps
 * horizontal line casts downward from just under its top edge, disabling collisions between itself
 * and every rigidbody collider those lines cross. A body resting on top stays above the first
 * line, so it keeps colliding. The connected list tracks touching colliders so that PassThrough
 * can drop them through on request.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CCOneWayPlatform : CCObject {

    /// <summary>
    /// Colliders currently touching the platform, maintained by the collision enter and exit
    /// handlers.
    /// </summary>
    private List<Collider2D> connected = new List<Collider2D>();
    /// <summary>
    /// Colliders whose collision was disabled during the current step; undone at the start of the
    /// next step.
    /// </summary>
    private List<Collider2D> ignore = new List<Collider2D>();
    public float lineHeight = 0.2f;
    public float lineOverflow = 0.2f;
    public float offset = 0.1f;

    /// <summary>
    /// Builds a collider only when none exists. The offset center makes it extend right and down
    /// from the transform: for example, tileSize 32 and blockSize (3, 1) give size (96, 32) and
    /// center (48, -16).
    /// </summary>
    public override void SetupCompleted()
    {
        base.SetupCompleted();
        float width = tileSize * blockSize.x;
        float height = tileSize * blockSize.y;
        if (boxCollider == null)
        {
            boxCollider = gameObject.AddComponent<BoxCollider2D>();
            boxCollider.size = new Vector2(width, height);
            boxCollider.center = new Vector2(width / 2, -height / 2);
        }
    }

    public override void CCFixedUpdate()
    {
        base.CCFixedUpdate();

        // A lineHeight below 0.01 turns the sweep off; the method returns before the restore step
        // below.
        if (lineHeight < 0.01f) return;

        Vector2 pos = boxCollider.transform.position;
        pos += boxCollider.center;

        Vector2 platformSize = boxCollider.bounds.size;

        float startY = pos.y + platformSize.y / 2 - offset;

        float x0 = pos.x - platformSize.x / 2 - lineOverflow;
        float x1 = pos.x + platformSize.x / 2 + lineOverflow;
        // Collisions are re-enabled first, so a body that has left the swept band collides again
        // this step.
        ignore.ForEach((collider) =>
        {
            Physics2D.IgnoreCollision(collider, boxCollider, false);
        });
        ignore.Clear();

        float height = platformSize.y;

        // The sweep covers 1.5 times the platform height. For example, height 1 and lineHeight 0.2
        // give 1.5 / 0.2 = 7.5, so i runs from 0 to 7 and eight lines are cast.
        height += height / 2;

        for (int i = 0; i <= height / lineHeight; i++)
        {
            Hit(x0, x1, startY - lineHeight * i);
        }
    }

	/// <summary>
	/// Only colliders with a Rigidbody2D are ignored, so static scenery crossing the line is left
	/// alone. For the player, its BoxCollider2D is ignored as well, since the collider that was hit
	/// may be a different one on the same object.
	/// </summary>
	public void Hit(float x0, float x1, float y)
    {
        RaycastHit2D[] hits = DrawLineCast(new Vector2(x0, y), new Vector2(x1, y));
        if (hits.Length > 0)
        {
            for (int i = 0; i < hits.Length; i++)
            {
                RaycastHit2D rayHit = hits[i];

                if (rayHit.collider.rigidbody2D != null)
                {
                    ignore.Add(rayHit.collider);
                    Physics2D.IgnoreCollision(rayHit.collider, boxCollider);

                    if (rayHit.collider.tag == "Player")
                    {
                        ignore.Add(rayHit.collider.gameObject.GetComponent<BoxCollider2D>());
                        Physics2D.IgnoreCollision(rayHit.collider.gameObject.GetComponent<BoxCollider2D>(), boxCollider);
                    }
                }
            }
        }
    }

    public RaycastHit2D[] DrawLineCast(Vector2 start, Vector2 end)
    {
        Debug.DrawLine(start, end, Color.green);
        return Physics2D.LinecastAll(start, end);
    }

    /// <summary>
    /// Only colliders that are touching now are dropped through. They are not added to ignore, so
    /// the per-step restore does not undo this.
    /// </summary>
    public void PassThrough(List<Collider2D> colliders)
    {
        foreach (Collider2D collider in colliders)
        {
            if (connected.Contains(collider))
            {
                Physics2D.IgnoreCollision(collider, boxCollider);
            }
        }
    }

    protected void OnCollisionEnter2D(Collision2D coll)
    {
        connected.Add(coll.collider);
    }

    private void OnCollisionExit2D(Collision2D coll)
    {
        connected.Remove(coll.collider);
    }
}
