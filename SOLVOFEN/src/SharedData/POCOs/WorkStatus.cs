/*
 * A progress percentage paired with a message, as a plain serializable class.
 */
using System;

namespace SOLVOFEN.SharedData.POCOs
{
    [Serializable]
    public sealed class WorkStatus
    {
        public int Percentaje { get; set; }
        public string Message { get; set; }
    }
}
