/*
 * Shows a level as a row of blocks, each switching between an "Empty" child and a "Full" child.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnergyBar : MonoBehaviour
{
    public List< GameObject > m_blocks;

    /// <summary>
    /// Blocks with an index below level are full. Level 3 on five blocks fills blocks 0 to 2;
    /// levels at or below 0 empty all of them.
    /// </summary>
    public void SetLevel(int level)
    {
        for( int i = 0; i < m_blocks.Count; ++i )
        {
            if (i < level)
            {
                SetBlock(i, true);
            }
            else
            {
                SetBlock(i, false);

            }
        }
    }

    public void SetBlock(int blockIdx, bool enabled)
    {
        m_blocks[blockIdx].transform.FindChild("Empty").gameObject.SetActive(!enabled);
        m_blocks[blockIdx].transform.FindChild("Full").gameObject.SetActive(enabled);

    }
}
