/*
 * Counts down activations from triggers and buttons and reports progress through the on-screen
 * message. On reaching zero it opens every func_door whose targetname matches its target.
 */
using System.Collections.Generic;
using UnityEngine;

public class EntityTriggerCounter : MapEntity
{
    public void DoCount()
    {
        // The decrement comes first, so with count 3 the calls show 2 and then 1 left, and the
        // third completes; with the default count 0, the first call completes at once.
        info.count--;
        ShowMessage temp = FindObjectOfType<ShowMessage>();
        if (info.count > 0)
        {
            if (temp != null)
            {
                temp.ProcessMessage("Only " + info.count + " to go...");
            }
        }
        else // последний проход, выполнить команды изменения состояния объектов. Триггер не удаляется!!!
        {
            if (temp != null)
            {
                temp.ProcessMessage("Sequence completed!");
            }

            List<MapEntity> entities = FindEntityWithTargetName(info.target);
            if (entities.Count > 0)
            {
                foreach (MapEntity te in entities)
                {
                    switch (te.info.classnameEnum)
                    {
                        case EntityClassName.light: // .lights - цикличный триггер, заблокировать повторное выполнение.
                            break;

                        // ---------------------------------------------------

                        case EntityClassName.func_door:
                            (te as EntityDoor).OpenActionByPlayer(true);
                            break;
                    }
                }
            }
        }

        // Past zero the count keeps falling below zero, so each later call repeats the completion
        // branch.
        if (info.count <= 0)
        {
            Debug.Log("Counter zero! " + gameObject.name);
        }
    }
}
