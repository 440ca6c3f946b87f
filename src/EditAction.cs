/*
 * Undo record for an edit. The caller passes entity data captured before the change, and the
 * constructor snapshots each entity's current data as the new state, so it has to be built after
 * the edit is applied.
 */
using DXFEditor.Entities;
using System.Collections;

namespace DXFEditor
{
	public class EditAction: UserAction
	{	private ArrayList editedEntityList, oldEntityDataList, newEntityDataList;

		public EditAction( ArrayList entities, ArrayList oldDataList, string actionCaption )
		{	editedEntityList = entities;
			caption = actionCaption;

			newEntityDataList = new ArrayList();
			foreach( Entity entity in editedEntityList )
				newEntityDataList.Add( entity.GetEntityData() );
			oldEntityDataList = oldDataList;
		}
		public override void Undo()
		{	Entity entity;
			// Entries match by index. After applying the data, the path is rebuilt from it before
			// Layer.Relocate is given the entity.
			for( int i = 0; i < editedEntityList.Count; i++ )
			{	entity = (Entity)editedEntityList[i];
				entity.SetEntityData( (EntityData)oldEntityDataList[i] );
				entity.UpdateEntityPath();
				entity.Layer.Relocate( entity );
			}
		}
		public override void Redo()
		{	Entity entity;
			for( int i = 0; i < editedEntityList.Count; i++ )
			{	entity = (Entity)editedEntityList[i];
				entity.SetEntityData( (EntityData)newEntityDataList[i] );
				entity.UpdateEntityPath();
				entity.Layer.Relocate( entity );
			}
		}
	}
}
