// Stand-in for the host's attendance record (VelraTro.Security.Model.Labor).
using System;

namespace VelraTro.Security.Model.Labor
{
    public class AttendanceItem
    {
        public long Id { get; set; }

        public string ProjectOutId { get; set; }

        public string Channel { get; set; }

        public string IdCard { get; set; }

        public int Direction { get; set; }

        public DateTime PassTime { get; set; }

        public string FileName { get; set; }

        public byte[] FileData { get; set; }
    }
}
