/*
 * Uploads one video or photo file to a TCP server on a background thread and reports its progress,
 * state and reply text. Start records the file and begins the thread. The caller then polls
 * IsStop, GetRate and GetValue, and may call Stop to cancel and wait for the thread. The thread
 * sends the name, waits for a reply, sends the length, waits again, streams the file and reads the
 * server's answer as the result.
 */
using System;
using System.Linq;
using System.Text;
using System.Net.Sockets;
using System.IO;
using System.Threading;

using UnityEngine;

class CUploadFile
{
    private string m_FileName = string.Empty;

    private Socket m_Client;
    /// <summary>
    /// 1 while running, 2 after a full upload, -1 after any error or a cancel.
    /// </summary>
    private int m_State = 0;

    private long m_ID = 0;
    private int m_Type = 0;
    private int m_Rate = 0;

    // The settings UPLOAD_ADDRESS and UPLOAD_PORT point the upload at another server.
    private string m_Address = Environment.GetEnvironmentVariable("UPLOAD_ADDRESS") ?? "app.upload.example";
    /// <summary>
    /// A non-numeric UPLOAD_PORT makes int.Parse throw when the object is built.
    /// </summary>
    private int m_Port = int.Parse(Environment.GetEnvironmentVariable("UPLOAD_PORT") ?? "8600");

    private string m_URL;

    private int m_isStop = 0;

    System.Threading.Thread m_Thread;


    public void Start(string FileName, long ID, int Type)
    {
        this.m_FileName = FileName;
        this.m_ID = ID;
        this.m_Type = Type;

        this.m_Rate = 0;
        this.m_State = 1;
        this.m_isStop = 0;

        m_Thread = new System.Threading.Thread(ThreadFn);
        m_Thread.Start();

    }

    public int GetRate()
    {
        return this.m_Rate;
    }

    public bool IsStop()
    {
        // True for both success (2) and failure (-1).
        return (this.m_State != 1);
    }

    public string GetValue()
    {
        return this.m_URL;
    }

    public void Stop()
    {
        this.m_isStop = 1;

        // Blocks until the thread ends, which happens at the next chunk check or when a blocking
        // send or receive returns.
        m_Thread.Join();

    }

    public void ThreadFn()
    {
      
        try
        {
            m_Rate = 0;
            using (FileStream fs = new FileStream(this.m_FileName, FileMode.Open))
            {
                this.m_Client = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                this.m_Client.Connect(m_Address, m_Port); 

                if (!m_Client.Connected)
                {
                    throw new System.Exception();
                }
    
                string FileName = this.m_ID.ToString();

                if (m_Type == 0)
                {
                    FileName += ".mp4";
                }
                else
                {
                    FileName += ".jpg";
                }

                byte[] SendData = Encoding.ASCII.GetBytes(FileName);
                this.m_Client.Send(SendData);

                // The replies to the name and the length are read into this buffer but not
                // checked. The same 512-byte buffer then carries each file chunk.
                byte[] data = new byte[512];
                this.m_Client.Receive(data);

                SendData = Encoding.ASCII.GetBytes(fs.Length.ToString());
                this.m_Client.Send(SendData);

                this.m_Client.Receive(data);

                int TotalSend = 0;

                int length = 0;
                while (true)
                {
                    // Stopped: the server still expects the rest of the file and sends no reply.
                    if (this.m_isStop != 0)
                    {
                        throw new OperationCanceledException();
                    }
       
                    length = fs.Read(data, 0, data.Length);
                    // The loop ends at end of file.
                    if (length <= 0)
                    {
                        break;
                    }
            
                    length = this.m_Client.Send(data, length, SocketFlags.None);

                    TotalSend += length;
     
                    // During sending, the rate is the sent share times 1000000; for example, 256
                    // of 1024 bytes gives 250000. It is set to 100 once the reply arrives.
                    m_Rate = (int)(((float)TotalSend / fs.Length) * 1000000.0f);

                }


                // At most 511 bytes are read, so the terminating zero fits.
                length = this.m_Client.Receive(data, data.Length - 1, SocketFlags.None);
                data[length] = 0;
                string ResultString = (Encoding.ASCII.GetString(data, 0, length));

                Debug.Log("URL : " + ResultString );

                this.m_URL = ResultString;

                m_Rate = 100;
                this.m_State = 2;
            }
           
        }
        catch (Exception)
        {
            this.m_State = -1;
          
        }
        finally
        {
            if (this.m_Client != null)
            {
                this.m_Client.Close();
            }
        }

    }


}
