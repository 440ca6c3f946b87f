/*
 * Undo record for an insertion. Undo marks the entity Deleted and redo marks it Normal again; this
 * code never removes it from its layer.
 */
using DXFEditor.Entities;

namespace DXFEditor
{
	public class InsertAction: UserAction
	{	private Entity insertedEntity;
		public InsertAction( Entity entity )
		{	insertedEntity = entity;
			caption = string.Format( Settings.GetString( "EntityInserted" ), entity.EntityType );
		}
		public override void Undo()
		{	insertedEntity.State = EntityState.Deleted;
		}
		public override void Redo()
		{	insertedEntity.State = EntityState.Normal;
		}
	}
}
