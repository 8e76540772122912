/*
 * Carries four signals, OnRecvQuestion, OnRecvLastResult, OnRecvAnswerResult and OnRecvAnswerInfo,
 * each as a private delegate field that its slot_ event edits and its emit_ property exposes for
 * invoking. Every field starts with, and returns to, a SigDef dummy handler, so senders can invoke
 * without a null check. Clear resets all four together.
 */
namespace Game
{   
    public class QA_SigGroup
    {
		private SigDef.OnRecvQuestion _onOnRecvQuestion = new SigDef.OnRecvQuestion(SigDef.dummy_handle_OnRecvQuestion);
        public event SigDef.OnRecvQuestion slot_OnRecvQuestion
        {
            add
            {
                _onOnRecvQuestion += value;
            }
            remove
            {
                // Removes the last entry equal to value; an unknown handler leaves the chain as it
                // was.
                _onOnRecvQuestion -= value;

                // Null here means the dummy was removed as well; the reset puts the chain back to
                // its starting state.
                if (_onOnRecvQuestion == null)
                {
                    _onOnRecvQuestion = new SigDef.OnRecvQuestion(SigDef.dummy_handle_OnRecvQuestion);    
                }
            }
        }

		private SigDef.OnRecvLastResult _onOnRecvLastResult = new SigDef.OnRecvLastResult(SigDef.dummy_handle_OnRecvLastResult);
        public event SigDef.OnRecvLastResult slot_OnRecvLastResult
        {
            add
            {
                _onOnRecvLastResult += value;
            }
            remove
            {
                _onOnRecvLastResult -= value;

                if (_onOnRecvLastResult == null)
                {
                    _onOnRecvLastResult = new SigDef.OnRecvLastResult(SigDef.dummy_handle_OnRecvLastResult);    
                }
            }
        }

		private SigDef.OnRecvAnswerResult _onOnRecvAnswerResult = new SigDef.OnRecvAnswerResult(SigDef.dummy_handle_OnRecvAnswerResult);
        public event SigDef.OnRecvAnswerResult slot_OnRecvAnswerResult
        {
            add
            {
                _onOnRecvAnswerResult += value;
            }
            remove
            {
                _onOnRecvAnswerResult -= value;

                if (_onOnRecvAnswerResult == null)
                {
                    _onOnRecvAnswerResult = new SigDef.OnRecvAnswerResult(SigDef.dummy_handle_OnRecvAnswerResult);    
                }
            }
        }

		private SigDef.OnRecvAnswerInfo _onOnRecvAnswerInfo = new SigDef.OnRecvAnswerInfo(SigDef.dummy_handle_OnRecvAnswerInfo);
        public event SigDef.OnRecvAnswerInfo slot_OnRecvAnswerInfo
        {
            add
            {
                _onOnRecvAnswerInfo += value;
            }
            remove
            {
                _onOnRecvAnswerInfo -= value;

                if (_onOnRecvAnswerInfo == null)
                {
                    _onOnRecvAnswerInfo = new SigDef.OnRecvAnswerInfo(SigDef.dummy_handle_OnRecvAnswerInfo);    
                }
            }
        }


		/// <summary>
		/// Handing out the delegate lets a holder invoke the chain, but subscribers can only be
		/// changed through slot_OnRecvQuestion.
		/// </summary>
		public SigDef.OnRecvQuestion emit_OnRecvQuestion
		{
			get
			{
				return _onOnRecvQuestion;
			}
		}

		public SigDef.OnRecvLastResult emit_OnRecvLastResult
		{
			get
			{
				return _onOnRecvLastResult;
			}
		}

		public SigDef.OnRecvAnswerResult emit_OnRecvAnswerResult
		{
			get
			{
				return _onOnRecvAnswerResult;
			}
		}

		public SigDef.OnRecvAnswerInfo emit_OnRecvAnswerInfo
		{
			get
			{
				return _onOnRecvAnswerInfo;
			}
		}


		/// <summary>
		/// Subscribers to these four signals must attach again after this call to be notified.
		/// </summary>
		public void Clear()
		{
			_onOnRecvQuestion = new SigDef.OnRecvQuestion(SigDef.dummy_handle_OnRecvQuestion);
			_onOnRecvLastResult = new SigDef.OnRecvLastResult(SigDef.dummy_handle_OnRecvLastResult);
			_onOnRecvAnswerResult = new SigDef.OnRecvAnswerResult(SigDef.dummy_handle_OnRecvAnswerResult);
			// Chains read earlier from emit_ properties are separate instances and keep their old
			// handlers.
			_onOnRecvAnswerInfo = new SigDef.OnRecvAnswerInfo(SigDef.dummy_handle_OnRecvAnswerInfo);
		}
	}
}
