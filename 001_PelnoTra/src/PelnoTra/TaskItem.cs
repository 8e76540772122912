/*
 * Holds one task row together with the two show-id lists collected for it by
 * FindTaskInSelectedScene; the constructor stores the list references as given.
 */
using System.Collections.Generic;
using UnityEngine;
using PelroTo;
using Common;
using PelnoTra;
using Database;

namespace PelnoTra
{
    public class TaskItem
    {
        public TaskItem(Database.TaskNew task, List<int> showOnes, List<int> showTwos) 
        {
            this.task = task;
            this.showOnes = showOnes;
            this.showTwos = showTwos;
        }

        public Database.TaskNew task = null;
        public List<int> showOnes = null;
        public List<int> showTwos = null;

    }
}
