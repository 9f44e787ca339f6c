/*
 * Implements a JSON array node on a list of child nodes. Reads out of range never throw: they
 * return a JSONLazyCreator bound to this array. Writes out of range append to the end. String keys
 * have no meaning for an array: reading by key returns a lazy creator, and writing by key or Add
 * appends. Text output comes from ToString and ToJSON with growing indentation, and binary output
 * from Serialize.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
namespace SimpleJSON
{
    public class JSONArray : JSONNode, IEnumerable
    {
        private List<JSONNode> m_List = new List<JSONNode>();
        public override JSONNode this[int aIndex]
        {
            get
            {
                if (aIndex < 0 || aIndex >= this.m_List.Count)
                {
                    return new JSONLazyCreator(this);
                }
                return this.m_List[aIndex];
            }
            set
            {
                // An out-of-range write appends at the end rather than at aIndex. Setting index 5
                // on a two-item array puts the value at index 2.
                if (aIndex < 0 || aIndex >= this.m_List.Count)
                {
                    this.m_List.Add(value);
                }
                else
                {
                    this.m_List[aIndex] = value;
                }
            }
        }
        public override JSONNode this[string aKey]
        {
            get
            {
                return new JSONLazyCreator(this);
            }
            set
            {
                this.m_List.Add(value);
            }
        }
        public override int Count
        {
            get
            {
                return this.m_List.Count;
            }
        }
        public override void Add(string aKey, JSONNode aItem)
        {
            this.m_List.Add(aItem);
        }
        public override JSONNode Remove(int aIndex)
        {
            if (aIndex < 0 || aIndex >= this.m_List.Count)
            {
                // Returns null for a bad index instead of throwing.
                return null;
            }
            JSONNode result = this.m_List[aIndex];
            this.m_List.RemoveAt(aIndex);
            return result;
        }
        public override JSONNode Remove(JSONNode aNode)
        {
            // Returns the argument whether or not it was in the list.
            this.m_List.Remove(aNode);
            return aNode;
        }
        public override IEnumerable<JSONNode> Children
        {
            get
            {
                foreach (JSONNode current in this.m_List)
                {
                    yield return current;
                }
            }
        }
        public IEnumerator GetEnumerator()
        {
            foreach (JSONNode current in this.m_List)
            {
                yield return current;
            }
        }
        public override string ToString()
        {
            string text = "[ ";
            foreach (JSONNode current in this.m_List)
            {
                // The text starts as "[ ", which is 2 characters, so a separator is added only
                // after the first item.
                if (text.Length > 2)
                {
                    text += ", ";
                }
                text += current.ToString();
            }
            return text + " ]";
        }
        public override string ToString(string aPrefix)
        {
            string text = "[ ";
            foreach (JSONNode current in this.m_List)
            {
                // The check is against length 3, but the opening text is still 2 characters, so
                // the first item gets no comma. Every item starts on a new line with the prefix
                // plus three spaces.
                if (text.Length > 3)
                {
                    text += ", ";
                }
                text = text + "\n" + aPrefix + "   ";
                text += current.ToString(aPrefix + "   ");
            }
            return text + "\n" + aPrefix + "]";
        }
        public override string ToJSON(int prefix)
        {
            // Indents two spaces per level, plus one level. At prefix 0 the items and the closing
            // bracket sit 2 spaces in.
            string str = new string(' ', (prefix + 1) * 2);
            string text = "[ ";
            foreach (JSONNode current in this.m_List)
            {
                if (text.Length > 3)
                {
                    text += ", ";
                }
                text = text + "\n" + str;
                text += current.ToJSON(prefix + 1);
            }
            return text + "\n" + str + "]";
        }
        public override void Serialize(BinaryWriter aWriter)
        {
            // Tag byte 1 marks an array for a reader. The count follows as a 4-byte int, then each
            // child writes itself in order.
            aWriter.Write((byte)1);
            aWriter.Write(this.m_List.Count);
            for (int i = 0; i < this.m_List.Count; i++)
            {
                this.m_List[i].Serialize(aWriter);
            }
        }
    }
}
