/*
 * Keeps an ordered list in which index 0 is the top. AddItemToTop inserts at index 0 and
 * GetFirstItem removes from index 0, so items come back last-in, first-out. When the list is empty
 * or an index is past the end, default(T) is returned instead of throwing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class StackList<T>
{
    List<T> m_contents = new List<T>(); // stack of 'nodes' to operate on

    //so we can traverse through the stack in this class, 
    //Adding to the top, or removing from the top rather than the bottom
    //writing my own stack class sort of deal
    public void AddItemToTop(T AddThisItem)
    {
        // Inserting at index 0 shifts every existing element up by one, so each push costs time
        // proportional to the count.
        m_contents.Insert(0, AddThisItem);
    }

    public T GetFirstItem()//Also Removes the item
    {
        //if stack is too empty
        if (m_contents.Count == 0)
        {
            return default(T);
        }

        T firstItem = m_contents[0];
        m_contents.RemoveAt(0);
        return firstItem;
    }

    public int GetTotalElements()
    {
        return m_contents.Count;
    }

    public T GetItemAtLocation(int Index)
    {
        if (m_contents.Count <= Index)
        {
            return default(T);
        }

        return m_contents[Index];
    }

    public void RemoveItemByType(T RemoveThis)
    {
        // Removes only the first element that is equal to the argument, by List equality;
        // duplicates further down remain.
        m_contents.Remove(RemoveThis);
    }

    public void RemoveItemAtLocation(int Index)
    {
        m_contents.RemoveAt(Index);
    }

    public bool CheckIfExists(T CheckForThis)
    {
        return m_contents.Contains(CheckForThis);
    }

    public List<T> GetFullList()
    {
        // Returns the live list rather than a copy, so any change the caller makes alters this
        // stack directly.
        return m_contents;
    }

    public void SetFullList( List<T> TheNewList )
    {
        //Ignore a null list
        if (TheNewList == null)
        {
            return;
        }

        // Adopts the caller's list by reference, and its element 0 becomes the new top.
        m_contents = TheNewList;
    }
}
