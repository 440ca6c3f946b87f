/*
 * Undo record for a deletion that keeps the caller's entity list itself and only toggles each
 * entity's state. Undo sets each entity to Normal and redo sets it to Deleted, and nothing is
 * removed from a layer here.
 */
using System;
using System.Collections;
using DXFEditor.Entities;

namespace DXFEditor
{
	public class DeleteAction: UserAction
	{	private ArrayList deletedEntityList;

		public DeleteAction( ArrayList entities )
		{	deletedEntityList = entities;
			caption = string.Format( Settings.GetString( "EntitiesDeleted" ), entities.Count );
		}

		public override void Undo()
		{	foreach( Entity entity in deletedEntityList )
				entity.State = EntityState.Normal;
		}

		public override void Redo()
		{	foreach( Entity entity in deletedEntityList )
				entity.State = EntityState.Deleted;
		}
	}
}
