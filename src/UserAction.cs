/*
 * Abstract undo and redo step: subclasses implement Undo and Redo, provide a caption, and may
 * carry a settable list of further actions.
 */
using System.Collections;

namespace DXFEditor
{
	public abstract class UserAction
	{
		protected string caption;
		protected ArrayList actionList;

		public abstract void Undo();
		public abstract void Redo();

		public string Caption
		{
			get
			{
				return this.caption;
			}
		}

		public ArrayList ActionList
		{
			get
			{
				return this.actionList;
			}
			set
			{
				this.actionList = value;
			}
		}

		protected UserAction()
		{
		}
	}
}
