/*
 * Creates, locks, releases and destroys mutexes made at run time and keeps track of them in the
 * PCB's list PCBWDSYC. InitializeDynamicLock returns a synchronized ArrayList for that list.
 * JMP1DSYC adds each new mutex to the list and hands it back through the ref object, and later
 * calls pass that same object to lock, unlock or destroy it. TerminateDynamicLock closes whatever
 * is still listed and empties the list. As with static locks, the first JMP1DSYC overload reports
 * problems through COBOLMessage and Abend, while the second, for the user codes, returns LKETMOUT
 * or LKEOTHER and passes out the exception.
 */
using System;
using System.Threading;
using System.Collections;

namespace Pelvitia.COBOL.Runtime
{
    namespace ProgramControl
    {
        //DynamicLock-class
        internal class DynamicLock
        {
            //User bit
            internal const int DLKCREATE = 1;		//Create
            /// <summary>
            /// Odd codes are handled by the first JMP1DSYC overload and even (user) codes by the
            /// second; a code sent to the overload that does not handle it reaches the 9999 abend.
            /// </summary>
            internal const int DLKCREATEUSER = 2;		//User Create
            internal const int DLKDESTROY = 3;	//Destroy
            internal const int DLKDESTROYUSER = 4;	//User destroy
            internal const int DLKLOCK = 5;		//Lock
            internal const int DLKLOCKUSER = 6;		//User lock
            internal const int DLKUNLOCK = 7;		//RELEASE
            internal const int DLKUNLOCKUSER = 8;		//User RELEASE

            //Error code
            internal const int LKETMOUT = -1;
            /// <summary>
            /// Returned only by the overload with the exception out parameter; both overloads
            /// return 0 on success.
            /// </summary>
            internal const int LKEOTHER = -2;

            //Initialize dynamic lock
            internal static ArrayList InitializeDynamicLock()
            {
                ArrayList itsarray = new ArrayList();
                // ArrayList.Synchronized wraps the list so that single Add, Remove and Clear calls
                // from different threads are serialized.
                ArrayList localzzsyydl = ArrayList.Synchronized(itsarray);
                return localzzsyydl;
            }

            internal static void TerminateDynamicLock(PCB zapcb)
            {
                ArrayList localzzsyydl = zapcb.PCBWDSYC;
                Mutex dMutex;
                // Casts every entry to Mutex, so the list must hold only the mutexes JMP1DSYC
                // adds. Clear runs after the loop because changing an ArrayList while enumerating
                // it throws.
                foreach (System.Object tmpmutex in localzzsyydl)
                {
                    dMutex = (Mutex)tmpmutex;
                    dMutex.Close();
                }
                localzzsyydl.Clear();
            }

            //DynamicLock
            internal static int JMP1DSYC(PCB zapcb, int zacode, ref object zamutex)
            {
                bool dRETURN;
                ArrayList localzzsyydl = zapcb.PCBWDSYC;
                // dRETURN stays true unless a timed wait runs out.
                dRETURN = true;	//Success or failure of return value dRETURN operation

                int command = (int)zacode;
                string messid;
                switch (command)
                {
                    //create operation
                    case DynamicLock.DLKCREATE:
                        try
                        {
                            //Create
                            Mutex localdlk = new Mutex(false);
                            localzzsyydl.Add(localdlk);
                            // The new mutex goes back through zamutex; the caller must keep that
                            // reference, because later lock, unlock and destroy calls take it as
                            // the only handle.
                            zamutex = localdlk;
                        }
                        catch(System.Exception e)
                        {
                            messid = COBOLMessage.JMP1MESS(zapcb, 34, 0, e, new string[]{e.Message});
                            Abend.JMP1ABND(zapcb, 34, messid, e);
                        }
                        break;
                    //destroy operation
                    case DynamicLock.DLKDESTROY:
                        try
                        {
                            //Destroy
                            ((Mutex)zamutex).Close();
                            // Remove matches by reference, since Mutex does not override Equals,
                            // so the object returned at creation must be passed in; Remove does
                            // nothing for an object that is not listed.
                            localzzsyydl.Remove(zamutex);
                        }
                        catch(System.Exception e)
                        {
                            messid = COBOLMessage.JMP1MESS(zapcb, 34, 0, e, new string[]{e.Message});
                            Abend.JMP1ABND(zapcb, 34, messid, e);
                        }
                        break;
                    //Lock operation
                    case DynamicLock.DLKLOCK:
                        {
                            //Acquired
                            dRETURN = true;
                            try
                            {
                                // A limit of 1000 waits up to one second and returns false if the
                                // mutex is still held; -1 waits without limit.
                                if (zapcb.PCBWLKTM != -1)
                                {
                                    dRETURN = ((Mutex)zamutex).WaitOne(zapcb.PCBWLKTM, false);
                                }
                                else
                                {
                                    ((Mutex)zamutex).WaitOne();
                                }
                            }
                            catch(System.Exception e)
                            {
                                messid = COBOLMessage.JMP1MESS(zapcb, 34, 0, e, new string[]{e.Message});
                                Abend.JMP1ABND(zapcb, 34, messid, e);
                            }
                            // A timeout is reported with the text TIMEOUT because no exception
                            // exists for it.
                            if (!dRETURN)
                            {
                                messid = COBOLMessage.JMP1MESS(zapcb, 34, 0, null, new string[]{"TIMEOUT"});
                                Abend.JMP1ABND(null, 34, messid);
                            }
                        }
                        break;
                    //Release operation
                    case DynamicLock.DLKUNLOCK:
                        // ReleaseMutex throws unless the calling thread owns the mutex, so unlock
                        // must run on the thread that locked it; the throw goes to the abend.
                        try
                        {
                            //Return lock ownership
                            ((Mutex)zamutex).ReleaseMutex();
                        }
                        catch(System.Exception e)
                        {
                            messid = COBOLMessage.JMP1MESS(zapcb, 34, 0, e, new string[]{e.Message});
                            Abend.JMP1ABND(zapcb, 34, messid, e);
                        }
                        break;
                    default:
                        Abend.JMP1ABND(zapcb, 9999);
                        break;

                }
                // Returns 0 whenever the end is reached; this overload sends problems to Abend.
                return 0;
            }

            //Dynamic lock
            internal static int JMP1DSYC(PCB zapcb, int zacode, ref object zamutex, out Exception zaexception)
            {
                bool dRETURN;
                ArrayList localzzsyydl = zapcb.PCBWDSYC;
                // zaexception is null on success and on timeout, and holds the caught exception
                // only when LKEOTHER is returned.
                zaexception = null;

                int command = (int)zacode;
                switch (command)
                {
                    //create operation
                    case DynamicLock.DLKCREATEUSER:
                        try
                        {
                            //Create
                            Mutex localdlk = new Mutex(false);
                            localzzsyydl.Add(localdlk);
                            // Handed back the same way as with DLKCREATE; if creating or adding
                            // throws, zamutex keeps the value it had before.
                            zamutex = localdlk;
                        }
                        catch(System.Exception e)
                        {
                            zaexception = e;
                            return LKEOTHER;
                        }
                        break;
                    //Lock operation
                    case DynamicLock.DLKLOCKUSER:
                        //Acquired
                        dRETURN = true;
                        try
                        {
                            if (zapcb.PCBWLKTM != -1)
                            {
                                dRETURN = ((Mutex)zamutex).WaitOne(zapcb.PCBWLKTM, false);
                            }
                            else
                            {
                                ((Mutex)zamutex).WaitOne();
                            }
                        }
                        catch(System.Exception e)
                        {
                            zaexception = e;
                            return LKEOTHER;
                        }
                        // A timed wait that ran out returns LKETMOUT; the caller does not own the
                        // mutex then and must not unlock it.
                        if (!dRETURN)
                        {
                            zaexception = null;
                            return LKETMOUT;
                        }
                        break;
                    //Release operation
                    case DynamicLock.DLKUNLOCKUSER:
                        try
                        {
                            //Return lock ownership
                            ((Mutex)zamutex).ReleaseMutex();
                        }
                        catch(System.Exception e)
                        {
                            zaexception = e;
                            return LKEOTHER;
                        }
                        break;
                    //Destroy
                    case DynamicLock.DLKDESTROYUSER:
                        try
                        {
                            //Destroy
                            ((Mutex)zamutex).Close();
                            // If Close throws, Remove is skipped and the entry stays listed until
                            // TerminateDynamicLock.
                            localzzsyydl.Remove(zamutex);
                        }
                        catch(System.Exception e)
                        {
                            zaexception = e;
                            return LKEOTHER;
                        }
                        break;
                    default:
                        Abend.JMP1ABND(zapcb, 9999);
                        break;

                }
                return 0;
            }

        }
    }
}
