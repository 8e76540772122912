/*
 * Holds a shared per-frame trace buffer that behaviour tree nodes write to when tracing is on,
 * plus preconditions that gate node evaluation. BeginSample clears the buffer at the start of a
 * frame, nodes append lines during Evaluate and Tick, and EndSample returns the text and clears
 * it. Preconditions nest by wrapping other preconditions, and each one receives the same context
 * object.
 */
using System.Text;

namespace BehaviorTree
{
    public static class BTDebugger
    {
        /// <summary>
        /// Nodes check this flag before appending, so while it is false nothing is written and
        /// EndSample returns an empty string.
        /// </summary>
        public static bool enabled = false;

        public static StringBuilder frameRecord = new StringBuilder();

        public static void BeginSample()
        {
            frameRecord.Length = 0;
        }

        public static string EndSample()
        {
            // When tracing is off the buffer is left as it is, and BeginSample clears it on the
            // next frame.
            if (enabled)
            {
                string str = frameRecord.ToString();
                frameRecord.Length = 0;
                return str;
            }
            return string.Empty;
        }
    }
	
	public abstract class Precondition
	{
		public abstract bool Evaluate(object context);
	}
	
	public class PreconditionTRUE : Precondition
	{
		public PreconditionTRUE() { }
		
		public override bool Evaluate(object context)
		{
			return true;
		}
	}
	
	public class PreconditionFALSE : Precondition
	{
		public PreconditionFALSE() { }
		
		public override bool Evaluate(object context)
		{
			return false;
		}
	}
	
	public class PreconditionNOT : Precondition
	{
		private Precondition m_lhs;
		
		public PreconditionNOT(Precondition lhs)
		{
			m_lhs = lhs;
		}
		
		public override bool Evaluate(object context)
		{
			return !m_lhs.Evaluate(context);
		}
	}
	
	public class PreconditionAND : Precondition
	{
		private Precondition m_lhs;
		private Precondition m_rhs;
		
		private PreconditionAND(Precondition lhs, Precondition rhs)
		{
			m_lhs = lhs;
			m_rhs = rhs;
		}
		
		public override bool Evaluate(object context)
		{
			// Short-circuits, so the right side is not evaluated when the left side is false.
			return m_lhs.Evaluate(context) && m_rhs.Evaluate(context);
		}
	}
	
	public class PreconditionOR : Precondition
	{
		private Precondition m_lhs;
		private Precondition m_rhs;
		
		private PreconditionOR(Precondition lhs, Precondition rhs)
		{
			m_lhs = lhs;
			m_rhs = rhs;
		}
		
		public override bool Evaluate(object context)
		{
			// Short-circuits, so the right side is not evaluated when the left side is true.
			return m_lhs.Evaluate(context) || m_rhs.Evaluate(context);
		}
	}
	
	public class PreconditionXOR : Precondition
	{
		private Precondition m_lhs;
		private Precondition m_rhs;
		
		private PreconditionXOR(Precondition lhs, Precondition rhs)
		{
			m_lhs = lhs;
			m_rhs = rhs;
		}
		
		public override bool Evaluate(object context)
		{
			// Unlike AND and OR, both sides are always evaluated.
			return m_lhs.Evaluate(context) ^ m_rhs.Evaluate(context);
		}
	}
	
	public class TPrecondition : Precondition
	{
		private System.Func<object, bool> m_evaluator;

		public TPrecondition(System.Func<object, bool> func)
		{
			m_evaluator = func;
		}

		public override bool Evaluate(object context)
		{
			// A null delegate makes the check pass, so an empty TPrecondition acts like
			// PreconditionTRUE.
			return m_evaluator == null || m_evaluator(context);
		}
	}
}
