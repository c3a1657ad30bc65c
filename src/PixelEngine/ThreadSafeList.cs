/*
 * Implements a doubly linked list whose add, remove, contains and clear operations each run under
 * one lock. Nodes are recycled through a stack-based pool rather than allocated for each insert.
 * Removed nodes go back to the pool and are handed out again by a later add, which rewrites their
 * links and value. The struct enumerator walks the Next links from First without taking the lock.
 * A derived list keeps its elements in descending CompareTo order when they are added through
 * AddSorted.
 */
#region Using Statements

using System;
using System.Collections;
using System.Collections.Generic;
#endregion

namespace PixelEngine
{
	#region ThreadSafeListEnumerator

	public struct ThreadSafeListEnumerator<T> : IEnumerator<T>, IEnumerator where T : class
	{
		private ThreadSafeList<T> list;
		private ThreadSafeListNode<T> current;
		private bool started;
		
		public ThreadSafeListEnumerator(ThreadSafeList<T> list)
		{
			this.list = list;
			this.current = null;
			this.started = false;
		}
		
		public T Current
		{
			get { return this.current.Value; }
		}
		
		public void Dispose()
		{
		}
		
		object IEnumerator.Current
		{
			get { return this.Current; }
		}
		
		/// <summary>
		/// The first call moves to First and later calls follow Next; once current is null, every
		/// further call returns false until Reset, and an empty list returns false at once.
		/// </summary>
		public bool MoveNext()
		{
			if (!this.started)
			{
				this.current = this.list.First;
				this.started = true;
			}
			else
			{
				if (this.current == null)
				{
					return false;
				}
				
				this.current = this.current.Next;
			}
			
			return this.current != null;
		}
		
		public void Reset()
		{
			this.current = null;
			this.started = false;
		}
	}
	
	#endregion
	
	#region ThreadSafeListNode

	public class ThreadSafeListNode<T>
	{
		public ThreadSafeListNode<T> Previous;
		public ThreadSafeListNode<T> Next;
		public T Value;
	}

	#endregion
	
	#region ThreadSafeListNodePool

	public class ThreadSafeListNodePool<T>
	{
		private Stack<ThreadSafeListNode<T>> pool = new Stack<ThreadSafeListNode<T>>();
		
		/// <summary>
		/// Preallocates 128 nodes by default.
		/// </summary>
		public ThreadSafeListNodePool() : this(128) { }
		
		public ThreadSafeListNodePool(int size)
		{
			for (int i=0; i<size; ++i)
			{
				this.pool.Push(new ThreadSafeListNode<T>());
			}
		}
		
		/// <summary>
		/// When the pool is empty a fresh node is created instead.
		/// </summary>
		public ThreadSafeListNode<T> GetNode()
		{
			ThreadSafeListNode<T> node = null;
			
			if (this.pool.Count > 0)
			{
				node = this.pool.Pop();
			}
			else
			{
				node = new ThreadSafeListNode<T>();
			}
			
			return node;
		}
		
		/// <summary>
		/// The pool has no upper bound and grows to hold every node released to it.
		/// </summary>
		public void ReleaseObject(ThreadSafeListNode<T> node)
		{
			this.pool.Push(node);
		}
	}
	
	#endregion
	
	#region ThreadSafeList

	public class ThreadSafeList<T> where T : class
	{
		protected ThreadSafeListNode<T> first;
		protected ThreadSafeListNode<T> last;
		protected int currentCount;
		protected ThreadSafeListNodePool<T> nodePool;
		
		public ThreadSafeListNode<T> First
		{
			get { return this.first; }
		}
	
		public ThreadSafeListNode<T> Last
		{
			get { return this.last; }
		}
		
		public int CurrentCount
		{
			get { return this.currentCount; }
		}
		
		/// <summary>
		/// Protected so OrderedThreadSafeList can take the same lock.
		/// </summary>
		protected object lockObject = new object();

		public ThreadSafeList()
		{
			this.nodePool = new ThreadSafeListNodePool<T>();
		}

        /// <summary>
        /// capacity only sizes the initial node pool; the list itself grows without limit.
        /// </summary>
        public ThreadSafeList(int capacity)
		{
			this.nodePool = new ThreadSafeListNodePool<T>(capacity);
		}
		
		public void AddLast(T value)
		{
			lock (this.lockObject)
			{
				ThreadSafeListNode<T> node = this.nodePool.GetNode();
				node.Value = value;
				node.Next = null;
	
				if (this.last != null)
				{
					this.last.Next = node;
					node.Previous = this.last;
					this.last = node;
				}
				else
				{
					this.first = this.last = node;
					node.Previous = null;
				}
				
				++this.currentCount;
			}
		}
		
		public void AddFirst(T value)
		{
			lock (this.lockObject)
			{
				ThreadSafeListNode<T> node = this.nodePool.GetNode();
				node.Value = value;
				node.Previous = null;
				
				if (this.first != null)
				{
					this.first.Previous = node;
					node.Next = this.first;
					this.first = node;
				}
				else
				{
					this.first = this.last = node;
					node.Next = null;
				}
				
				++this.currentCount;
			}
		}
		
		/// <summary>
		/// Only the first node holding the same reference is unlinked; a value not in the list is
		/// ignored.
		/// </summary>
		public void Remove(T value)
		{
			lock (this.lockObject)
			{
				ThreadSafeListNode<T> node = this.FindByValue(value);
				
				if (node == null)
				{
					return;
				}
				
				// An end pointer is moved when the node is at that end, and otherwise a neighbour
				// is re-linked, so removing the only node leaves both first and last null.
				if (node == this.first)
				{
					this.first = node.Next;
				}
				else
				{
					node.Previous.Next = node.Next;
				}
				
				if (node == this.last)
				{
					this.last = node.Previous;
				}
				else
				{
					node.Next.Previous = node.Previous;
				}
				
				this.nodePool.ReleaseObject(node);
				--this.currentCount;
			}
		}
		
		public void RemoveFirst()
		{
			lock (this.lockObject)
			{
				if (this.currentCount == 0)
				{
					return;
				}
				
				// The node goes back to the pool before first advances; reading its Next
				// afterwards works because nothing can reuse it while the lock is held.
				this.nodePool.ReleaseObject(this.first);
				
				if (this.last == this.first)
				{
					this.last = this.first = null;
				}
				else
				{
					this.first = this.first.Next;
					this.first.Previous = null;
				}
				
				--this.currentCount;
			}
		}
		
		public void RemoveLast()
		{
			lock (this.lockObject)
			{
				if (this.currentCount == 0)
				{
					return;
				}
				
				this.nodePool.ReleaseObject(this.last);
				
				if (this.last == this.first)
				{
					this.last = this.first = null;
				}
				else
				{
					this.last = this.last.Previous;
					this.last.Next = null;
				}
				
				--this.currentCount;
			}
		}
		
		public bool Contains(T value)
		{
			lock (this.lockObject)
			{
				return this.FindByValue(value) != null;
			}
		}
		
		public void Clear()
		{
            lock (this.lockObject)
			{
                // node.Next is read after each release, which works because releasing only pushes
                // the node and leaves its links intact.
                for (ThreadSafeListNode<T> node = this.first; node != null; node = node.Next)
				{
					this.nodePool.ReleaseObject(node);
                }
				
				this.first = this.last = null;
				this.currentCount = 0;
			}
		}
		
		private ThreadSafeListNode<T> FindByValue(T value)
		{
			for (ThreadSafeListNode<T> node = this.first; node != null; node = node.Next)
			{
				// For a class-constrained T, == in generic code compares references, not
				// overridden equality.
				if (node.Value == value)
				{
					return node;
				}
			}
			
			return null;
		}
		
		/// <summary>
		/// Returns the struct so that foreach over this type does not box the enumerator.
		/// </summary>
		public ThreadSafeListEnumerator<T> GetEnumerator()
		{
			return new ThreadSafeListEnumerator<T>(this);
		}
	}

	public class OrderedThreadSafeList<T> : ThreadSafeList<T> where T : class, IComparable
	{
		public void AddSorted(T value)
		{
			lock (this.lockObject)
			{
				ThreadSafeListNode<T> node = this.nodePool.GetNode();
				node.Value = value;
				node.Next = null;

				// Find the proper location
				ThreadSafeListNode<T> curr = first;
				ThreadSafeListNode<T> previous = null;
				// Walks past every element that compares greater, so the list stays in descending
				// order and a new value goes before any equal ones: inserting 5 into 9, 5, 2 gives
				// 9, 5 (new), 5, 2.
				while (curr != null && curr.Value.CompareTo(value) > 0)
				{
					previous = curr;
					curr = curr.Next;
				}

				// Insert
				node.Next = curr;
				node.Previous = previous;
				// A null successor makes the node the new last and a null predecessor makes it the
				// new first; on an empty list both apply.
				if (node.Next != null)
				{
					node.Next.Previous = node;
				}
				else
				{
					this.last = node;
				}
				if (node.Previous != null)
				{
					node.Previous.Next = node;
				}
				else
				{
					this.first = node;
				}
				currentCount++;
			}
		}
	}
	#endregion
}
