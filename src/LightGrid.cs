/*
 * Builds and runs a light-toggling puzzle board of LightBlock objects held in a width-by-height
 * array. CreateGrid spawns the blocks and centres them. SwitchLight flips a block and its four
 * neighbours and tracks which blocks were pressed. StartLevel clears the board with a random
 * sweep, replays a seeded set of presses to scramble it, then unlocks input. HighlightUsed turns
 * the pressed marks into hints, since pressing a marked block again undoes it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public struct GridCoord
{
    public int x;
    public int y;
}

public class LightGrid : MonoBehaviour
{
    public  LightBlock m_lightPrefab;
    private int m_width;
    private int m_height;

    public Color[] m_colors;

    private LightBlock[,] m_grid;


    public void CreateGrid(int width, int height)
    {
        m_width = width;
        m_height = height;

        m_grid = new LightBlock[m_width, m_height];
        Vector3 startPos = Vector3.zero;

        // Block pitch in parent units; GetGridCoord uses the same value, so change both together.
        float blockSize = 113.6f;

        // Shifts the first block back by half the grid span so the grid centres on its parent,
        // e.g. width 5 gives x = -(4 / 2) × 113.6 = -227.2, and the last column lands at +227.2.
        startPos.x -= ((width - 1) / 2.0f) * blockSize;
        startPos.y -= ((height - 1) / 2.0f) * blockSize;

        Vector3 spawnPos = startPos;

        for(int x = 0; x < width; ++x)
        {
            for(int y = 0; y < height; ++y)
            {
                LightBlock newLight = (LightBlock)Instantiate(m_lightPrefab);
                newLight.transform.position = spawnPos;
                // Passing false keeps the values as local ones, so the position set just before
                // becomes the block's local position under the grid.
                newLight.transform.SetParent(transform, false);
                newLight.transform.localScale = Vector3.one;
                m_grid[x,y] = newLight;
                spawnPos.y += blockSize;
            }
            spawnPos.x += blockSize;
            spawnPos.y = startPos.y;
        }
    }
    public GridCoord GetGridCoord(Vector2 worldPos)
    {
        GridCoord coord;

        //get local pos
        float blockSize = 113.6f;

        // The input is taken in block units, since only the parent offset is divided by blockSize;
        // adding half the size maps the centre to the middle cell, e.g. width 5 and x 0 gives 2.5,
        // floored to column 2, while x -2.5 gives column 0.
        Vector2 tempPos = worldPos - ((Vector2)transform.localPosition / blockSize);

        tempPos.x += m_width / 2.0f;
        tempPos.y += m_height / 2.0f;
        
        coord.x = Mathf.FloorToInt(tempPos.x);
        coord.y = Mathf.FloorToInt(tempPos.y);

        return coord;
    }


    public bool SwitchLight(int x, int y, bool hintedOnly)
    {
        if(x >= 0 && x < m_width && y >= 0 && y < m_height)
        {
            //if we are in hinted mode and the light arent't highlighted, don't allow the switch
            if(hintedOnly && !m_grid[x,y].IsHighlighted())
            {
                return false;
            }

            //toggle the current light
            if(m_grid[x,y].IsUsed() == true)
            {
                m_grid[x,y].SetUnused();
            }
            else
            {
                m_grid[x,y].SetUsed();
            }
            m_grid[x,y].ToggleLight();


            //toggle the remaining 4 lights if possible
            if (x > 0)
            {
                m_grid[x-1,y].ToggleLight();
            }
            if (x < m_width-1)
            {
                m_grid[x+1,y].ToggleLight();
            }
            if (y > 0)
            {
                m_grid[x,y-1].ToggleLight();
            }
            if (y < m_height-1)
            {
                m_grid[x,y+1].ToggleLight();
            }

            return true;
        }
        return false;
    }

    public void StartLevel(int level)
    {
        StartCoroutine(cStartLevel(level));
    }

    IEnumerator cStartLevel(int level)
    {
        //turn off the lights in a random fashion
        int transition = Random.Range(0, 4);

        // Picks one of four sweeps, each pausing 0.1 s per column or row: 0 runs columns from the
        // last, 1 rows from the first, 2 rows from the last, 3 columns from the first; every block
        // takes the level's off colour, cycling through m_colors, and loses its used mark.
        switch (transition)
        {
            case 0:
            {
                for (int x = m_width-1; x >= 0; --x)
                {
                    for (int y = m_height-1; y >= 0; --y)
                    {
                        m_grid[x,y].m_offColor = m_colors[level%m_colors.Length];
                        m_grid[x,y].TurnOff();
                        m_grid[x,y].SetUnused();
                    }
                    yield return new WaitForSeconds(0.1f);
                }
             } break;
            case 1:
            {
                for (int y = 0; y < m_height; ++y)
                {   
                    for (int x = 0; x < m_width; ++x)
                    {
                        m_grid[x,y].m_offColor = m_colors[level%m_colors.Length];
                        m_grid[x,y].TurnOff();
                        m_grid[x,y].SetUnused();
                      
                    }
                    yield return new WaitForSeconds(0.1f);
                }
            } break;
            case 2:
            {
                for (int y = m_height-1; y >= 0; --y)
                {   
                    for (int x = m_width-1; x >= 0; --x)
                    {
                        m_grid[x,y].m_offColor = m_colors[level%m_colors.Length];
                        m_grid[x,y].TurnOff();
                        m_grid[x,y].SetUnused();
                      
                    }
                    yield return new WaitForSeconds(0.1f);
                }
            } break;
            case 3:
            {
                for (int x = 0; x < m_width; ++x)
                {
                    for (int y = 0; y < m_height; ++y)
                    {
                        m_grid[x,y].m_offColor = m_colors[level%m_colors.Length];
                        m_grid[x,y].TurnOff();
                        m_grid[x,y].SetUnused();
                    }
                    yield return new WaitForSeconds(0.1f);
                }
            } break;
        }


        //short delay before scrambling the board
        yield return new WaitForSeconds(0.3f);

        //switch on and off a number of lights, based on the current level
        Random.seed = level;
        // The level seeds Random, so a level always scrambles the same way; the press count is
        // level / 5 + 2, capped at 10, e.g. level 12 gives 4 and level 40 or higher gives 10.
        int difficulty = (level/5) + 2;
        if(difficulty > 10)
            difficulty = 10;
        for(int i = 0; i < difficulty; ++i)
        {
            // Redrawing until an unused block comes up keeps every press distinct, so no two
            // cancel; the grid needs at least as many blocks as presses for this search to end.
            int x = Random.Range(0, m_width);
            int y = Random.Range(0, m_height);
            
            //make sure the light hasn't been used yet
            while(m_grid[x,y].IsUsed() == true)
            {
                x = Random.Range(0, m_width);
                y = Random.Range(0, m_height);
            }
            // Scrambling with real presses marks exactly the blocks the player must press again to
            // return to all off.
            SwitchLight(x, y, false);
        }

        UIManager.Instance.UnlockInput();
    }

    public void ResetGrid()
    {

    }

    public void HighlightUsed()
    {
        //find all used lights, and highlight a random one
        List<GridCoord> usedLight = new List<GridCoord>();
        for (int x = 0; x < m_width; ++x)
        {
            for (int y = 0; y < m_height; ++y)
            {
                // Only pressed blocks that are not yet hinted qualify, so repeated calls reveal
                // new hints until none remain, and then do nothing.
                if (m_grid[x,y].IsUsed() == true && m_grid[x,y].IsHighlighted() == false)
                {
                    GridCoord temp;
                    temp.x = x;
                    temp.y = y;
                    usedLight.Add(temp);
                }
            }
        }

        if (usedLight.Count == 0)
            return;

        int index = Random.Range(0, usedLight.Count);
        GridCoord coord = usedLight[index];
        m_grid[coord.x, coord.y].Highlight();


    }
}
