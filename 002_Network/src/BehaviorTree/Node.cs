/*
 * Base behaviour tree node. Evaluate checks the optional precondition and then the subclass's
 * DoEvaluate, Tick runs DoTick, and Transition runs DoTransition to leave a running branch.
 * Children are kept in a list, and each one has its parent set when it is added.
 */
using UnityEngine;
using System.Collections.Generic;

namespace BehaviorTree
{
	public class Node
	{
		protected List<Node> m_children;
		protected Node m_parent;
		protected Node m_activeNode;
		protected Node m_lastActiveNode;
		protected Precondition m_precondition;

		string m_name = string.Empty;

		public Node parent
		{
			get { return m_parent; }
			set { m_parent = value; }
		}

		public string name
		{
			get { return m_name; }
			set { m_name = value; }
		}

		public void SetActiveNode(Node n)
		{
			// Every ancestor up to the root stores the same node and keeps the one before it, so
			// the root learns which leaf ran last.
			m_lastActiveNode = m_activeNode;
			m_activeNode = n;
			//Super path node
			if (m_parent != null)
			{
				m_parent.SetActiveNode(n);
			}
		}

		public Node SetPrecondition(Precondition p)
		{
			if (m_precondition != p)
			{
				if (m_precondition != null)
				{
					m_precondition = null;
				}
				m_precondition = p;
			}
			return this;
		}

		public Node AddChild(Node n)
		{
			if (m_children == null)
			{
				m_children = new List<Node>();
			}
			m_children.Add(n);
			n.parent = this;
			return this;
		}

		public bool Evaluate(object input)
		{
			// The precondition is checked first, and DoEvaluate runs only when it passes or when
			// there is none.
			return (m_precondition == null || m_precondition.Evaluate(input)) && DoEvaluate(input);
		}

		public void Transition(object input)
		{
			DoTransition(input);
		}

		public RunningStatus Tick(object input, object output)
		{
			return DoTick(input, output);
		}

		public Node(Precondition pred = null, string name = null, params Node[] children)
		{
			m_name = name ?? string.Empty;

			m_parent = parent;
			m_precondition = pred;
			if (children != null)
			{
				for (int i = 0; i < children.Length; ++i)
				{
					AddChild(children[i]);
				}
			}
		}

		protected virtual bool DoEvaluate(object input) { return true; }

		protected virtual void DoTransition(object input) { }

		protected virtual RunningStatus DoTick(object input, object output) { return RunningStatus.Finish; }

		/// <summary>
		/// True only for the position of an existing child. It is also false when there are no
		/// children, which lets -1 mean no child.
		/// </summary>
		protected bool CheckIndex(int index)
		{
			return m_children != null && index >= 0 && index < m_children.Count;
		}
	}

}
