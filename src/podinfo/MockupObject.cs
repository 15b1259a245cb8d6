/*
 * Carries seven string properties, each a plain get and set over its own private field with no
 * checks or conversion, so it serves only as a data holder.
 */
using System;

namespace WcfSolvalioLibrary.podinfo
{
    public class MockupObject
    {
        private String pro;
        public String ProNo
        {
            get { return pro; }
            set { this.pro = value; }
        }

        private String except;
        public String Exception
        {
            get { return except; }
            set { this.except = value; }
        }

        private String note;
        public String Note
        {
            get { return note; }
            set { this.note = value; }
        }

        private String receiver;
        public String Receiver
        {
            get { return receiver; }
            set { this.receiver = value; }
        }

        private String signpath;
        public String SignPath
        {
            get { return signpath; }
            set { this.signpath = value; }
        }

        private String arrivetime;
        public String ArriveTime
        {
            get { return arrivetime; }
            set { this.arrivetime = value; }
        }

        private String departtime;
        public String DepartTime
        {
            get { return departtime; }
            set { this.departtime = value; }
        }

        /// <summary>
        /// Only ArriveTime and DepartTime start as empty strings; the other five stay null until
        /// set, which shows in serialized output as null versus "".
        /// </summary>
        public MockupObject()
        {
            this.ArriveTime = "";
            this.DepartTime = "";
        }
    }
}
