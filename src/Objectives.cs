/*
 * Holds a level's objective settings and turns them into three things: a star score from 0 to 3,
 * rows of star requirements under a given transform, and a list of objective icons with their
 * labels. getStars and starRequire test the same flags in the same order: getToGoal first, then
 * restrictedMoves, then crystals. Each requirement row shows as many stars as the player totals
 * once that requirement is met. objectiveList and iconToLabel work as a pair: the list may hold
 * movesIcon twice, and the extra flag picks which moves count to show.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Objectives : MonoBehaviour
{

    /// <summary>
    /// Move count for the best rating; where the code checks targetMoves &gt; 0, zero or less
    /// counts as having no move target.
    /// </summary>
    public int targetMoves;
    /// <summary>
    /// Extra moves above targetMoves still allowed for a middle rating; only read when positive.
    /// </summary>
    public int movesOffset;
    /// <summary>
    /// Number of crystals in the level; getStars compares it for equality with the collected count.
    /// </summary>
    public int crystals;
    public bool getToGoal;
    /// <summary>
    /// getStars and starRequire take their restricted branch only when getToGoal is false;
    /// objectiveList drops the plain moves icons whenever this is set.
    /// </summary>
    public bool restrictedMoves;

    public GameObject star;
    public GameObject movesIcon;
    public GameObject collectIcon;
    public GameObject goalIcon;
    public GameObject restrMoveIcon;




    /// <summary>
    /// Scores an attempt from its move count and crystals collected. The first matching branch
    /// decides, and with none of getToGoal, restrictedMoves or a positive crystals set the result
    /// is 0.
    /// </summary>
    public int getStars(int moves, int collects)
    {
        int stars = 0;

        if (getToGoal)
        {
            // This branch grants its first star without checking moves or crystals.
            stars++;
            if (crystals > 0)
            {
                // Both further stars require every crystal: 5 crystals with 4 collected stays at 1
                // star, whatever the moves.
                if (crystals == collects)
                {
                    stars++;
                    // The third star needs moves within targetMoves, or comes free when there is
                    // no move target.
                    if (targetMoves > 0 && moves <= targetMoves)
                    {
                        stars++;
                    }
                    else if (targetMoves <= 0)
                    {
                        stars++;
                    }
                }
            }
            else if (movesOffset > 0)
            {
                // Two nested limits: with targetMoves 10 and movesOffset 3, 14 moves gives 1 star,
                // 12 gives 2 and 10 gives 3.
                if (moves <= targetMoves + movesOffset)
                {
                    stars++;
                }
                if (moves <= targetMoves)
                {
                    stars++;
                }
            }
            else
            {
                // Both stars hang on one limit, so with targetMoves 0 only a move count of 0 or
                // less earns them.
                if (moves <= targetMoves)
                {
                    stars += 2;
                }
            }
        }
        else if (restrictedMoves)
        {
            // Moves are not scored here. Collecting exactly the crystal count adds both stars,
            // which also holds when crystals and collects are both 0.
            stars++;
            if (crystals == collects)
            {
                stars += 2;
            }

        }
        else if (crystals > 0)
        {
            // The collected count is not consulted in this branch. Stars beyond the first come
            // only from moves, so with no move target the score stays at 1.
            stars++;
            if (targetMoves > 0)
            {
                if (movesOffset > 0)
                {
                    // Same two-limit scheme as the goal branch: targetMoves 8 with movesOffset 2
                    // gives 2 stars for 10 moves and 3 stars for 8.
                    if (moves <= movesOffset + targetMoves)
                    {
                        stars++;
                    }
                    if (moves <= targetMoves)
                    {
                        stars++;
                    }
                }
                else if (moves <= targetMoves)
                {
                    stars += 2;
                }
            }
        }

        return stars;
    }

    /// <summary>
    /// Builds one row per requirement under info, following the branch order of getStars. Each row
    /// is an empty holder object carrying small stars and an icon. Rows sit 0.5 units apart going
    /// down, stars 0.25 apart going right, and the icon sits at local x 1.5, level with the row's
    /// last star.
    /// </summary>
    public void starRequire(Transform info)
    {
        GameObject holder = null;
        GameObject parent = null;
        // Factors from DataHandler, applied to each holder's x and y after its contents are
        // placed.
        Vector2 scale = DataHandler.instance.scale;

        if (getToGoal)
        {
            holder = new GameObject("REQ_goal");
            // Assigning transform.parent keeps the world position, so the holder is then moved
            // onto info's position to serve as the row origin.
            holder.transform.parent = info;
            holder.transform.position = holder.transform.parent.position;
            //add one star
            parent = Instantiate(star, holder.transform);
            // Stars are shrunk to 0.4 of the prefab size; the first row adds no offset, so its
            // star keeps the prefab's placement relative to the holder.
            parent.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
            //add icon
            createIcon(goalIcon, new Vector3(1.5f, parent.transform.position.y), holder.transform);
            // Scaling the holder after its children are placed also scales their offsets from the
            // holder origin; z is left untouched.
            holder.transform.localScale = new Vector3(holder.transform.localScale.x * scale.x, holder.transform.localScale.y * scale.y, holder.transform.localScale.z);

            // With crystals, goal levels get a two-star crystal row and, when a move target
            // exists, a three-star moves row below it.
            if (crystals > 0)
            {
                //go to goal lvl with crystals
                holder = new GameObject("REQ_crystal");
                holder.transform.parent = info;
                holder.transform.position = holder.transform.parent.position;
                //add one star
                parent = Instantiate(star, holder.transform);
                // The offset is added in world space before the holder is scaled, so the final gap
                // between rows also grows with the DataHandler scale.
                parent.transform.position += new Vector3(0f, -0.5f, 0f);
                parent.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
                //add two star
                parent = Instantiate(star, holder.transform);
                parent.transform.position += new Vector3(0.25f, -0.5f, 0f);
                parent.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
                //add icon
                createIcon(collectIcon, new Vector3(1.5f, parent.transform.position.y), holder.transform, crystals.ToString());
                holder.transform.localScale = new Vector3(holder.transform.localScale.x * scale.x, holder.transform.localScale.y * scale.y, holder.transform.localScale.z);


                // The moves row appears only for a positive targetMoves; in that case getStars
                // makes the third star depend on moves.
                if (targetMoves > 0)
                {
                    holder = new GameObject("REQ_moves");
                    holder.transform.parent = info;
                    holder.transform.position = holder.transform.parent.position;
                    //add extra moves star
                    parent = Instantiate(star, holder.transform);
                    parent.transform.position += new Vector3(0f, -1f, 0f);
                    parent.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
                    //add one target star
                    parent = Instantiate(star, holder.transform);
                    parent.transform.position += new Vector3(0.25f, -1f, 0f);
                    parent.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
                    //add two target star
                    parent = Instantiate(star, holder.transform);
                    parent.transform.position += new Vector3(0.5f, -1f, 0f);
                    parent.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
                    //add icon
                    createIcon(movesIcon, new Vector3(1.5f, parent.transform.position.y), holder.transform, targetMoves.ToString());
                    holder.transform.localScale = new Vector3(holder.transform.localScale.x * scale.x, holder.transform.localScale.y * scale.y, holder.transform.localScale.z);

                }
            }
            else if (movesOffset > 0)
            {
                //go to goal lvl with moves offset
                holder = new GameObject("REQ_movesOff");
                // The offset row shows targetMoves + movesOffset (13 for 10 and 3) beside two
                // stars, and the targetMoves row below it shows three stars.
                holder.transform.parent = info;
                holder.transform.position = holder.transform.parent.position;
                //add extra moves star
                parent = Instantiate(star, holder.transform);
                parent.transform.position += new Vector3(0f, -0.5f, 0f);
                parent.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
                //add one target star
                parent = Instantiate(star, holder.transform);
                parent.transform.position += new Vector3(0.25f, -0.5f, 0f);
                parent.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
                //add icon
                createIcon(movesIcon, new Vector3(1.5f, parent.transform.position.y), holder.transform, (targetMoves + movesOffset).ToString());
                holder.transform.localScale = new Vector3(holder.transform.localScale.x * scale.x, holder.transform.localScale.y * scale.y, holder.transform.localScale.z);

                if (targetMoves > 0)
                {
                    holder = new GameObject("REQ_moves");
                    holder.transform.parent = info;
                    holder.transform.position = holder.transform.parent.position;
                    //add extra moves star
                    parent = Instantiate(star, holder.transform);
                    parent.transform.position += new Vector3(0f, -1f, 0f);
                    parent.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
                    //add one target star
                    parent = Instantiate(star, holder.transform);
                    parent.transform.position += new Vector3(0.25f, -1f, 0f);
                    parent.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
                    //add two target star
                    parent = Instantiate(star, holder.transform);
                    parent.transform.position += new Vector3(0.5f, -1f, 0f);
                    parent.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
                    //add icon
                    createIcon(movesIcon, new Vector3(1.5f, parent.transform.position.y), holder.transform, targetMoves.ToString());
                    holder.transform.localScale = new Vector3(holder.transform.localScale.x * scale.x, holder.transform.localScale.y * scale.y, holder.transform.localScale.z);
                }
            }
            else
            {
                //go to goal moves req
                holder = new GameObject("REQ_moves");
                // Goal levels with no offset get one three-star moves row on the second line,
                // since in getStars a single limit gives both extra stars.
                holder.transform.parent = info;
                holder.transform.position = holder.transform.parent.position;
                //add one star
                parent = Instantiate(star, holder.transform);
                parent.transform.position += new Vector3(0f, -0.5f, 0f);
                parent.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
                //add two star
                parent = Instantiate(star, holder.transform);
                parent.transform.position += new Vector3(0.25f, -0.5f, 0f);
                parent.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
                //add three star
                parent = Instantiate(star, holder.transform);
                parent.transform.position += new Vector3(0.5f, -0.5f, 0f);
                parent.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
                //add icon
                createIcon(movesIcon, new Vector3(1.5f, parent.transform.position.y), holder.transform, targetMoves.ToString());
                holder.transform.localScale = new Vector3(holder.transform.localScale.x * scale.x, holder.transform.localScale.y * scale.y, holder.transform.localScale.z);

            }
        }
        else if (restrictedMoves)
        {
            //restricted moves
            holder = new GameObject("REQ_solidMoves");
            // Restricted levels show the move limit on the restricted icon beside one star.
            holder.transform.parent = info;
            holder.transform.position = holder.transform.parent.position;
            //add one star
            parent = Instantiate(star, holder.transform);
            parent.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
            //add icon
            createIcon(restrMoveIcon, new Vector3(1.5f, parent.transform.position.y), holder.transform, targetMoves.ToString());
            holder.transform.localScale = new Vector3(holder.transform.localScale.x * scale.x, holder.transform.localScale.y * scale.y, holder.transform.localScale.z);


            // The crystal row carries three stars because collecting all crystals adds both
            // remaining stars in getStars.
            if (crystals > 0)
            {
                holder = new GameObject("REQ_crystals");
                holder.transform.parent = info;
                holder.transform.position = holder.transform.parent.position;

                //add one star
                parent = Instantiate(star, holder.transform);
                parent.transform.position += new Vector3(0f, -0.5f, 0f);
                parent.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);

                //add two star
                parent = Instantiate(star, holder.transform);
                parent.transform.position += new Vector3(0.25f, -0.5f, 0f);
                parent.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);

                //add three star
                parent = Instantiate(star, holder.transform);
                parent.transform.position += new Vector3(0.5f, -0.5f, 0f);
                parent.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);

                //add icon
                createIcon(collectIcon, new Vector3(1.5f, parent.transform.position.y), holder.transform, crystals.ToString());
                holder.transform.localScale = new Vector3(holder.transform.localScale.x * scale.x, holder.transform.localScale.y * scale.y, holder.transform.localScale.z);

            }


        }
        else if (crystals > 0)
        {
            //collect crystals only
            holder = new GameObject("REQ_crystal");
            // Crystal-only levels put the crystal count beside one star; further rows appear only
            // with a positive targetMoves.
            holder.transform.parent = info;
            holder.transform.position = holder.transform.parent.position;
            //add one star
            parent = Instantiate(star, holder.transform);
            parent.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
            //add icon
            createIcon(collectIcon, new Vector3(1.5f, parent.transform.position.y), holder.transform, crystals.ToString());
            holder.transform.localScale = new Vector3(holder.transform.localScale.x * scale.x, holder.transform.localScale.y * scale.y, holder.transform.localScale.z);


            if (targetMoves > 0)
            {
                if (movesOffset > 0)
                {
                    //collect crystals req with pre-existing extra moves
                    holder = new GameObject("REQ_movesOff");
                    // With an offset, the row for targetMoves + movesOffset carries two stars on
                    // the second line, and the targetMoves row carries three stars on the third.
                    holder.transform.parent = info;
                    holder.transform.position = holder.transform.parent.position;
                    //add two extra stars
                    parent = Instantiate(star, holder.transform);
                    parent.transform.position += new Vector3(0f, -0.5f, 0f);
                    parent.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
                    parent = Instantiate(star, holder.transform);
                    parent.transform.position += new Vector3(0.25f, -0.5f, 0f);
                    parent.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
                    //add icon
                    createIcon(movesIcon, new Vector3(1.5f, parent.transform.position.y), holder.transform, (targetMoves + movesOffset).ToString());
                    holder.transform.localScale = new Vector3(holder.transform.localScale.x * scale.x, holder.transform.localScale.y * scale.y, holder.transform.localScale.z);

                    holder = new GameObject("REQ_moves");
                    holder.transform.parent = info;
                    holder.transform.position = holder.transform.parent.position;
                    //add extra moves stars
                    parent = Instantiate(star, holder.transform);
                    parent.transform.position += new Vector3(0f, -1f, 0f);
                    parent.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
                    parent = Instantiate(star, holder.transform);
                    parent.transform.position += new Vector3(0.25f, -1f, 0f);
                    parent.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
                    parent = Instantiate(star, holder.transform);
                    parent.transform.position += new Vector3(0.5f, -1f, 0f);
                    parent.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
                    //add icon
                    createIcon(movesIcon, new Vector3(1.5f, parent.transform.position.y), holder.transform, targetMoves.ToString());
                    holder.transform.localScale = new Vector3(holder.transform.localScale.x * scale.x, holder.transform.localScale.y * scale.y, holder.transform.localScale.z);
                }
                else
                {
                    //collect crystals with target moves
                    holder = new GameObject("REQ_moves");
                    // Without an offset, a single three-star row shows targetMoves.
                    holder.transform.parent = info;
                    holder.transform.position = holder.transform.parent.position;
                    //add one star
                    parent = Instantiate(star, holder.transform);
                    parent.transform.position += new Vector3(0f, -0.5f, 0f);
                    parent.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
                    parent = Instantiate(star, holder.transform);
                    parent.transform.position += new Vector3(0.25f, -0.5f, 0f);
                    parent.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
                    parent = Instantiate(star, holder.transform);
                    parent.transform.position += new Vector3(0.5f, -0.5f, 0f);
                    parent.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
                    //add icon
                    createIcon(movesIcon, new Vector3(1.5f, parent.transform.position.y), holder.transform, targetMoves.ToString());
                    holder.transform.localScale = new Vector3(holder.transform.localScale.x * scale.x, holder.transform.localScale.y * scale.y, holder.transform.localScale.z);

                }
            }
        }
    }


    /// <summary>
    /// Positions in two steps. x is set locally to parent, so it scales with the row holder. y is
    /// set in world space, so callers can match another object's world height. The icon ends with
    /// world z 0.
    /// </summary>
    public GameObject createIcon(GameObject icon, Vector3 pos, Transform parent, string label = "")
    {
        GameObject child = Instantiate(icon, parent);
        child.transform.localPosition = new Vector3(pos.x, child.transform.localPosition.y, 0f);
        child.transform.position = new Vector3(child.transform.position.x, pos.y, 0f);


        // An empty label leaves the prefab's own text unchanged; otherwise the text goes into a
        // child named Label.
        if (!label.Equals(string.Empty))
        {
            Text lbl = child.transform.Find("Label").GetComponent<Text>();
            if (lbl != null)
            {
                lbl.text = label;
            }
            else
            {
                Debug.LogError("Error. Icon " + child.name + " does not have Text component");
            }
        }


        return child;
    }

    /// <summary>
    /// Lists objective icons in the order goal, restricted moves, crystals, offset moves, target
    /// moves. movesIcon can appear twice: targetMoves 10 with movesOffset 3 and no restriction adds
    /// it once for each. With restrictedMoves set, both moves entries are left out and only
    /// restrMoveIcon stands for moves.
    /// </summary>
    public List<GameObject> objectiveList()
    {
        List<GameObject> tmp = new List<GameObject>();

        if (getToGoal)
        {
            tmp.Add(goalIcon);
        }
        if (restrictedMoves)
        {
            tmp.Add(restrMoveIcon);
        }
        if (crystals > 0)
        {
            tmp.Add(collectIcon);
        }
        if (movesOffset > 0 && !restrictedMoves)
        {
            tmp.Add(movesIcon);
        }
        if (targetMoves > 0 && !restrictedMoves)
        {
            tmp.Add(movesIcon);
        }

        return tmp;
    }

    /// <summary>
    /// Gives the label text for an icon from objectiveList. The same movesIcon yields targetMoves
    /// normally and targetMoves + movesOffset when extra is true, for example 10 and 13. Icons with
    /// no match, such as goalIcon, return an empty string.
    /// </summary>
    public string iconToLabel(GameObject icon, bool extra = false)
    {
        string tmp = string.Empty;

        // Equals compares object identity here, and collectIcon is tested first, so if one prefab
        // fills two roles the earlier test decides.
        if (icon.Equals(collectIcon))
        {
            tmp = crystals.ToString();
        }
        else if (icon.Equals(movesIcon) && !extra)
        {
            tmp = targetMoves.ToString();
        }
        else if (icon.Equals(movesIcon))
        {
            tmp = (targetMoves + movesOffset).ToString();
        }
        else if (icon.Equals(restrMoveIcon))
        {
            tmp = targetMoves.ToString();
        }

        return tmp;
    }
}
