using UnityEngine;

/// <summary>
/// Binary min-heap on mFcost; every element stored here keeps mOpenListIndex equal to its array
/// slot, so UpHeapOpenElement can find it without a search.
/// </summary>
public class AStarBinaryHeapV01
{
	const int DEFAULT_SIZE = 4;
	
	private int mSize;
    public openListElementV01[] mData = new openListElementV01[DEFAULT_SIZE];
    private int mCapacity = DEFAULT_SIZE;
	
	// Constructor
	public AStarBinaryHeapV01()
    {
	}

    public void Add(openListElementV01 item)
    {
        // Doubling keeps Add amortised constant time; the Capacity setter copies only the first
        // mSize slots into the new array.
        if(mSize == mCapacity)
        {
            Capacity *= 2;
        }
        mData[mSize] = item;
        // The index must be set before UpHeap, which reads and rewrites it as the item moves.
        item.mOpenListIndex = mSize;

        mSize++;
        UpHeap();
    }

    public openListElementV01 Pop()
    {
        if(mSize == 0)
        {
            throw new System.InvalidOperationException("Cannot remove item, heap is empty.");
        }
        // The smallest FCost sits at slot 0.
        openListElementV01 item = mData[0];

        mSize--; // reduce the effective size of the heap
        // The last item fills the hole at the root and is then sifted down. When the heap held one
        // item, this is the popped item itself, and slot 0 is nulled on the next line.
        mData[0] = mData[mSize];  // put the last item in the first position
        mData[0].mOpenListIndex = 0;
        // Clearing the vacated slot drops the heap's reference to the moved item.
        mData[mSize] = null; // get rid of (set to null) the obsolete reference

        if(mSize > 1) // if there is anything left in the heap after this, do a DownHeap
        {
            DownHeap();
        }
     
        return item;
    }

    // -------------------------------------------------------------------------
    // Name : UpHeapOpenElement()
    // Desc : Performsa an up heap to restore order throughout the open node list.
    // Note : Used during a search to update the FCost of an open node.
    // -------------------------------------------------------------------------
    public bool UpHeapOpenElement(float Fcost, openListElementV01 updateMember)
    {
		if(updateMember == null) {
			return false;
		}
	        // ------------------------
        // Update the nodes FCost
        // ------------------------
        int indexToCorrect = updateMember.mOpenListIndex;

        // Only a lowered FCost is restored here, because the node can only move towards the root.
        // A raised cost would leave the heap out of order.
        updateMember.mFcost = Fcost;

        // ------------------------
        // Up heap into the list
        // ------------------------
        int parentIndex = Parent(indexToCorrect);
        // Moved parents are shifted down one level and the updated node is written once, at its
        // final slot.
        while(parentIndex > -1 && updateMember.CompareTo(mData[parentIndex]) < 0)
        {
            mData[indexToCorrect] = mData[parentIndex];
            mData[indexToCorrect].mOpenListIndex = indexToCorrect;

            indexToCorrect = parentIndex;
            parentIndex = Parent(indexToCorrect);
        }

        mData[indexToCorrect] = updateMember;
        mData[indexToCorrect].mOpenListIndex = indexToCorrect;
        return true;
    }

    public openListElementV01 Top()
    {
        // Returns null on an empty heap rather than throwing.
        return mData[0];
    }
	
    public void Clear()
    {
		mSize = 0;
        // Resets to a fresh array of four slots, so elements left from a previous search are no
        // longer referenced.
        mCapacity = DEFAULT_SIZE;
        mData = new openListElementV01[DEFAULT_SIZE];
    }

    public int Count
    {
        get
        {
            return mSize;
        }
    }
	
    // Support methods...

    private void UpHeap()
    {
        // The new item is the last slot; it rises until its parent is not greater.
        int current = mSize-1;
        openListElementV01 currentV01 = mData[current];
        int parentMember = Parent(current);
        while(parentMember > -1 && currentV01.CompareTo(mData[parentMember]) < 0)
        {
            mData[current] = mData[parentMember];
            mData[current].mOpenListIndex = current;

            current = parentMember;
            parentMember = Parent(current);
        }

        mData[current] = currentV01;
        mData[current].mOpenListIndex = current;
    }
	
    private void DownHeap()
    {
		if(mSize == 0) {
			return;
		}

	    int current = 0;
        // The root item is held aside while smaller children move up into the gap.
        openListElementV01 currentV01 = mData[current];
        int child;

        while(true)
        {
            int child1 = Child1(current);
            if(child1 >= mSize) // stop when number of childeren is zero
            {
                break;
            }
            int child2 = Child2(current);
            if(child2 >= mSize) // stop when number of childeren is one
            {
                child = child1;
            }
            else
            {
                // The smaller child is chosen so the parent stays no greater than both children.
                child = mData[child1].CompareTo(mData[child2]) < 0 ? child1 : child2;
            }
            if(currentV01.CompareTo(mData[child]) > 0)
            {
                mData[current] = mData[child];
                mData[current].mOpenListIndex = current;
                current = child;
            }
            else
            {
                break;
            }
        }
        mData[current] = currentV01;
        mData[current].mOpenListIndex = current;
    }

    // return the parent index of this child
    private static int Parent(int index) 
	{ 
		// For index 0 this gives -1, which ends the upward loops. Example: index 4 has parent 1.
		return (index - 1) >> 1; 
	}

    // return the index of the first child of this parent
    private static int Child1(int index) 
	{ 
		// Example: index 1 has children 3 and 4.
		return (index << 1) + 1; 
	}

    // return the index of the second child of this parent
    private static int Child2(int index) 
	{ 
		return (index << 1) + 2; 
	}

    public int Capacity
    {
        get
        {
            return mCapacity;
        }
        set
        {
            int oldCapacity = mCapacity;
            // Capacity never drops below the current count.
            mCapacity = System.Math.Max(value, mSize);

            if(mCapacity != oldCapacity)
            {
                openListElementV01[] newData = new openListElementV01[mCapacity];
                System.Array.Copy(mData, newData, mSize);
                mData = newData;
            }
        }
    }
}
