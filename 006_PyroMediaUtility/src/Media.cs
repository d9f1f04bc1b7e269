/*
 * Builds 16-bit, 44.1 kHz WAV tracks whose one channel carries a timecode signal made by
 * CreateLtc1ChWave, and whose other channel carries silence or a user's WAV or MP3 audio mixed
 * down to mono. Optionally it compresses the result to MP3 through an external ffmpeg process. The
 * public Write methods check their arguments and build mono audio in absPath+"tmp1.wav" and the
 * timecode in absPath+"tmp2.wav". Merge1ChWaves interleaves the two into "trackNNN.wav", and the
 * temporaries are then deleted. Converter events write endConvFlag, SourceTime and ConversionTime,
 * which busy-wait loops poll, so all three are reset before every ConvertAsync. Failures come back
 * as false, with the message in errStr.
 */
using System;
using System.Text;
using MelveVex;

namespace PyroMediaUtility
{
public partial class Media: IDisposable
{

 /// <summary>
 /// Samples per mono block, or frames per stereo block, for every read and write loop; stereo
 /// buffers hold blockSamples*2 shorts.
 /// </summary>
 const byte blockSamples=64;
 /// <summary>
 /// 44.1 samples per millisecond times 2 bytes per 16-bit sample; Merge1ChWaves multiplies it by
 /// milliseconds and halves the product to get the samples to skip.
 /// </summary>
 const float bytesPerMillisec=88.1F;//1 second=44100 stereo samples for LTC samples time.

 /// <summary>
 /// Set only by ConvManager_OnConversionCompleted and polled by the wait loops after ConvertAsync;
 /// volatile so each pass of a loop rereads it instead of spinning on a cached false.
 /// </summary>
 volatile bool endConvFlag;
 /// <summary>
 /// Source length and converted position in milliseconds, filled by ConvManager_OnConverterOutput;
 /// SourceTime 0 means no "Duration" line has been parsed yet, so progress isn't computed.
 /// </summary>
 uint SourceTime;
 uint ConversionTime;

 /// <summary>
 /// Runs ffmpeg.exe from the application base directory; the option strings passed to ConvertAsync
 /// are ffmpeg command-line options.
 /// </summary>
 private evneNia.ConversionManager ConvManager=new evneNia.ConversionManager(AppDomain.CurrentDomain.BaseDirectory+"ffmpeg.exe");


 /// <summary>
 /// Writes a mono 44.1 kHz 16-bit file of zeros, rounded up to whole samples, in 64-sample blocks
 /// plus one shorter tail block.
 /// </summary>
 bool CreateSilence1ChWave(string PathFileName,uint milliSecLen,ref string errStr)
 {//create any 1ch wave media file of n milliseconds length time.

  try
  {uint len;
   uint cicle;
   short[] smpBuffer=new short[blockSamples];for(cicle=0;cicle<blockSamples;cicle++){smpBuffer[cicle]=0;}

   // Rounds up to a whole sample: 1 ms gives 44.1, truncated to 44, and the fraction bumps it to
   // 45; 10 ms gives 441 samples, which is 6 full blocks and a 57-sample tail.
   len=(uint)Math.Truncate(milliSecLen*44.1);
   if(((float)(milliSecLen*44.1)%1)>0){len++;}//next entire sample


   // Removes any earlier file at the path before the writer creates a new one.
   System.IO.File.Delete(PathFileName);

   using(PyroMediaWaveStream.WaveStreamWriter waveWriter=new PyroMediaWaveStream.WaveStreamWriter(PathFileName,44100,1,16))
   {using(frmProgress progress=new frmProgress())
    {
     progress.Show();
     progress.SetCaption("generating silence track....");
     progress.SetMin(0);
     progress.SetMax(100);
     progress.SetCur(0);
     // The loop runs once per whole block, with cicle going from 1 to n, so the last SetCur reaches
     // 100. When n is 0 the body never runs, so the division below never sees zero.
     for(cicle=0;cicle++<(len/blockSamples);)
     {waveWriter.Write(smpBuffer,0,blockSamples);
      progress.SetCur((int)(cicle*100/(len/blockSamples)));
     }
     // Writes the leftover samples that don't fill a block, so the file holds exactly len samples.
     if((len%blockSamples)>0)
     {waveWriter.Write(smpBuffer,0,(int)(len%blockSamples));
     }
     progress.Hide();

    }

    waveWriter.Dispose();
   }
   return true;
  }
  catch(Exception e)
  {System.IO.File.Delete(PathFileName);
   // The partial output was deleted just above, so a failed call leaves no file behind.
   errStr=e.Message;
   return false;
  }

 }

 /// <summary>
 /// Interleaves two mono 16-bit files into a stereo 44.1 kHz file. The second file, the timecode,
 /// goes to the right channel when rightSmpteTrack is true and to the left otherwise. Its first
 /// ltcRemoveMilliSecAtStart milliseconds are read and dropped, so the timecode is shifted earlier
 /// against the audio.
 /// </summary>
 bool Merge1ChWaves(string PathFileName1,string PathFileName2,string PathOutputFile,byte ltcRemoveMilliSecAtStart,bool rightSmpteTrack,ref string errStr)
 {
  /*
   * ltcRemoveMilliSecAtStart=how much time ltc wave you need remove
   * from start of waveEncoderAndMerger wave to be sure to remove all ltc signal.
   */
  try
  {
   uint time;
   uint tmp;
   string inLeftWave;
   string inRightWave;

   // PathFileName1 is the audio or silence and PathFileName2 the timecode; this picks which reader
   // feeds which stereo side.
   if(rightSmpteTrack){inLeftWave=PathFileName1;inRightWave=PathFileName2;}
   else{inLeftWave=PathFileName2;inRightWave=PathFileName1;}

   using(PyroMediaWaveStream.WaveStreamReader waveReaderL=new PyroMediaWaveStream.WaveStreamReader(inLeftWave))
   {
    using(PyroMediaWaveStream.WaveStreamReader waveReaderR=new PyroMediaWaveStream.WaveStreamReader(inRightWave))
    {
     using(PyroMediaWaveStream.WaveStreamWriter waveWriter=new PyroMediaWaveStream.WaveStreamWriter(PathOutputFile,44100,2,16))
     {
      using(frmProgress progress=new frmProgress())
      {
       if(rightSmpteTrack)
       {
        // Both branches take the length of PathFileName1: Length is divided by bytes per sample,
        // so a 16-bit file of 88200 bytes gives 44100 samples, and that count sets how many frames
        // are written.
        time=(uint)(waveReaderL.Length/(waveReaderL.BitsPerSample/8));
       }
       else
       {
        time=(uint)(waveReaderR.Length/(waveReaderR.BitsPerSample/8));
       }

       progress.Show();
       progress.SetCaption("generating final stereo media....");
       progress.SetMin(0);
       progress.SetMax(100);
       progress.SetCur(0);

       tmp=0;
       // Bytes of timecode to skip: 10 ms gives 881 from 10*88.1, plus 2 because the product
       // exceeds 1, so 883 bytes; tmp/2 then reads 441 samples.
       if(ltcRemoveMilliSecAtStart>0)
       {//calculate how much samples ltc signal i will remove in start of the mp3
        //remove it both in LEFT and RIGHT track.
        tmp=(uint)Math.Truncate(ltcRemoveMilliSecAtStart*bytesPerMillisec);
        if((((ltcRemoveMilliSecAtStart*bytesPerMillisec))-1)>0){tmp+=2;}
       }

       short[] bufOut=null;
       short[] buf1=null;
       short[] buf2=null;

       if(tmp!=0)
       {//skipping the ltc samples to remove (i can't use StreamWrite.Seek)
        // tmp is a byte count, so halving it sizes the throwaway read in 16-bit samples.
        bufOut=new short[tmp/2];
        buf1=new short[tmp/2];
        for(tmp=0;tmp<bufOut.Length;tmp++){bufOut[tmp]=0;}
        // Reading into buf1 only advances the LTC input past its first samples, which are discarded.
        if(rightSmpteTrack){waveReaderR.Read(buf1,0,buf1.Length);}
        else{waveReaderL.Read(buf1,0,buf1.Length);}
       }

       // These arrays replace the skip buffers; the loops below use only these.
       bufOut=new short[blockSamples*2];
       buf1=new short[blockSamples];
       buf2=new short[blockSamples];

       // Like the silence loop, the counter runs 1 to n so the progress value ends at 100; each
       // pass puts sample i of the left input at even index 2i and of the right input at 2i+1.
       for(tmp=0;tmp++<(time/blockSamples);)
       {
        waveReaderL.Read(buf1,0,blockSamples);
        waveReaderR.Read(buf2,0,blockSamples);
        for(byte cicle=0;cicle<blockSamples;cicle++)
        {
         bufOut[cicle*2]=buf1[cicle];
         bufOut[(cicle*2)+1]=buf2[cicle];
        }
        // This two-argument Write is given blockSamples*2 shorts, one full block of stereo frames.
        waveWriter.Write(bufOut,blockSamples*2);
        progress.SetCur((int)(tmp*100/(time/blockSamples)));
       }
       // Tail frames: both readers read the same short count, and only 2×remainder shorts of
       // bufOut are written.
       if((time%blockSamples)>0)
       {
        waveReaderL.Read(buf1,0,(int)(time%blockSamples));
        waveReaderR.Read(buf2,0,(int)(time%blockSamples));
        for(byte cicle=0;cicle<time%blockSamples;cicle++)
        {
         bufOut[cicle*2]=buf1[cicle];
         bufOut[(cicle*2)+1]=buf2[cicle];
        }
        waveWriter.Write(bufOut,0,(int)(time%blockSamples)*2);
       }
       waveReaderL.Dispose();
       waveReaderR.Dispose();
       waveWriter.Dispose();
      } //using progress
     } //using wavewrite
    } //using wavereaderR
   } //using wavereaderL

   return true;
  }
  catch(Exception e)
  {errStr=e.Message;return false;}
 }

 /// <summary>
 /// Averages the left and right samples of a stereo 16-bit 44.1 kHz file into a mono file of the
 /// same rate, one output sample per input frame.
 /// </summary>
 bool fastMonoConversion(string inStereoWave,string outMonoWave,ref string lastErr)
 {
  try
  {
   lastErr="";
   using(frmProgress progress=new frmProgress())
   {
    using(PyroMediaWaveStream.WaveStreamWriter waveWriter=new PyroMediaWaveStream.WaveStreamWriter(outMonoWave,44100,1,16))
    {
     using(PyroMediaWaveStream.WaveStreamReader waveReader=new PyroMediaWaveStream.WaveStreamReader(inStereoWave))
     {
      // Any other format is rejected before anything is read, and the catch turns the exception
      // into false with the message in lastErr.
      if((waveReader.Channels!=2)||(waveReader.BitsPerSample!=16)||(waveReader.SamplingFrequency!=44100))
      {throw new Exception("bad input file format !");}

      uint cicle;
      uint blockCicle;
      uint samplesNum;
      short[] bufIn=new short[blockSamples*2];
      short[] bufOut=new short[blockSamples];

      // Length is in bytes, so this counts 16-bit values across both channels; for example 1000
      // values are 500 frames.
      samplesNum=(uint)(waveReader.Length/2);

      progress.SetCaption("mono conversion...");
      progress.SetMin(0);
      progress.SetMax(100);
      progress.SetCur(0);
      progress.Show();

      // Each pass reads 128 shorts, which are 64 frames, and writes 64 mono samples.
      for(blockCicle=0;blockCicle++<(samplesNum/(blockSamples*2));)
      {
       waveReader.Read(bufIn,0,blockSamples*2);//freq. 44100hz stereo

       for(cicle=0;cicle<blockSamples;cicle++)
       {
        // The shorts add as int, so the sum can't wrap; dividing by 2 truncates toward zero and
        // always fits back in a short.
        bufOut[cicle]=(short)((bufIn[cicle*2]+bufIn[(cicle*2)+1])/2);
       }

       waveWriter.Write(bufOut,0,blockSamples);//freq.44100hz mono smp.
       progress.SetCur((int)(blockCicle*100/(samplesNum/(blockSamples*2))));
      }

      // The leftover values form the last partial block: 1000 values give 7 full blocks (896) and
      // a remainder of 104, which the loop walks two at a time into 52 mono samples.
      if((samplesNum%(blockSamples*2))>0)
      {
       //16 bit PCM...(SHORT SAMPLE=2 BYTES) 1 SAMPLE=1 shorts
       //samples num*16/8=word of samples total 
       cicle=0;
       uint tmpLen=(uint)(samplesNum%(blockSamples*2));
       uint tmpLen2=tmpLen;
       waveReader.Read(bufIn,0,(int)tmpLen2);
       while(tmpLen!=0)
       {
        bufOut[cicle]=(short)((bufIn[cicle*2]+bufIn[(cicle*2)+1])/2);

        tmpLen-=2;
        cicle++;
       }

       waveWriter.Write(bufOut,0,(int)(tmpLen2/2));
      }

      waveWriter.Dispose();
      waveReader.Dispose();
      progress.Hide();
     }//using wavereaderStereo
    }//using wavewriter mono
   }//using progress
  }
  catch(Exception e)
  {
   lastErr=e.Message;
   return false;
  }
  return true;

 }

 /// <summary>
 /// Prepares text to sit between double quotes on a Windows command line. Backslashes that come
 /// right before a quote are doubled and get one more to escape the quote; trailing backslashes are
 /// doubled so they don't escape the closing quote the caller adds; other backslashes stay as they
 /// are.
 /// </summary>
 static string EscapeArgument(string value)
 {//escape quotes and the backslashes before them for a quoted command line argument
  StringBuilder sb=new StringBuilder();
  int slashes=0;
  foreach(char ch in value)
  {
   if(ch=='\\'){slashes++;continue;}
   // Example: a\"b becomes a\\\"b, where the one backslash is doubled and a third escapes the
   // quote.
   if(ch=='"'){sb.Append('\\',(slashes*2)+1);}
   else{sb.Append('\\',slashes);}
   slashes=0;
   sb.Append(ch);
  }
  // Example: c:\dir\ ends as c:\dir\\, so the caller's closing quote still ends the argument.
  sb.Append('\\',slashes*2);
  return sb.ToString();
 }

 /// <summary>
 /// Makes absPath+"trackNNN.wav" from silence on one channel and timecode starting at
 /// milliSecSectionStartTime on the other, both milliSecLen long.
 /// </summary>
 public bool WriteEmptyCalnerenUncompressedTrack(string absPath,byte nTrack,byte fps,bool rightSmpteTrack
 ,uint milliSecSectionStartTime,uint milliSecLen,ref string errStr)
 {
  try
  {
   byte ltcRemoveSamples=0;
   errStr="";

   if(nTrack==0){throw new Exception("invalid track number!");}
   if(milliSecLen==0){throw new Exception("track time is zero!");}

   switch(fps)
   {
   case 25:
    break;
   case 30:
    break;
   default:
    throw new Exception("invalid fps!");
   }

   // 86399000 ms is 23:59:59, so the timecode of every sample must stay within one day.
   if(milliSecSectionStartTime>86399000){throw new Exception("start section time overflow!");}
   if((milliSecSectionStartTime+milliSecLen)>86399000){throw new Exception("i can't create all time-codes, time overflow!");}
   // File names are built by appending to absPath, so absPath has to end with a path separator for
   // the files to land inside the directory.
   if(!System.IO.Directory.Exists(absPath)){throw new Exception("out directory non found!");}

   // The silence goes to tmp1.wav and the timecode to tmp2.wav; the value CreateLtc1ChWave sets in
   // ltcRemoveSamples is passed to Merge1ChWaves, which reads it as milliseconds to skip.
   if(CreateSilence1ChWave(absPath+"tmp1.wav",milliSecLen,ref errStr))
   {
    if(CreateLtc1ChWave(absPath+"tmp2.wav",milliSecSectionStartTime,milliSecLen,fps,true,ref ltcRemoveSamples,ref errStr))
    {
     bool tmpVal;
     // nTrack is padded to three digits, so track 7 is written as track007.wav.
     tmpVal=Merge1ChWaves(absPath+"tmp1.wav",absPath+"tmp2.wav",absPath+"track"+nTrack.ToString("000")+".wav",ltcRemoveSamples,rightSmpteTrack,ref errStr);
     System.IO.File.Delete(absPath+"tmp1.wav");
     System.IO.File.Delete(absPath+"tmp2.wav");

     if(!tmpVal)
     {//on error delete media file
      System.IO.File.Delete(absPath+"track"+nTrack.ToString("000")+".wav");
     }

     return tmpVal;
    }
    else
    {
     System.IO.File.Delete(absPath+"tmp1.wav");
     System.IO.File.Delete(absPath+"tmp2.wav");
     return false;
    }
   }
   else
   {System.IO.File.Delete(absPath+"tmp1.wav");
    return false;
   }
  }
  catch(Exception e)
  {
   errStr=e.Message;
   return false;
  }
 }

 /// <summary>
 /// Builds the same silence-plus-timecode WAV as the uncompressed variant, then encodes it to
 /// absPath+"trackNNN.mp3" with ID3 tags and deletes the WAV.
 /// </summary>
 public bool WriteEmptyCalnerenCompressedTrack(string absPath,byte nTrack,byte fps,bool rightSmpteTrack,bool maxCompression
 ,uint milliSecSectionStartTime,uint milliSecLen,string id3Title,string id3Artist
 ,string id3Album,string id3Year,string id3Genre,string id3Performer,ref string errStr)
 {
  try
  {
   bool ret;
   byte ltcRemoveSamples=0;
   errStr="";

   if(nTrack==0){throw new Exception("invalid track number!");}
   if(milliSecLen==0){throw new Exception("track time is zero!");}

   switch(fps)
   {
   case 25:
    break;
   case 30:
    break;
   default:
    throw new Exception("invalid fps!");
   }

   if(milliSecSectionStartTime>86399000){throw new Exception("start section time overflow!");}
   if((milliSecSectionStartTime+milliSecLen)>86399000){throw new Exception("i can't generate all time-codes,time overflow!");}
   if(!System.IO.Directory.Exists(absPath)){throw new Exception("out directory not found!");}

   // Null or empty tag values become a single space, so each -metadata option always gets a
   // non-empty quoted value.
   if((id3Title==null)||(id3Title==""))id3Title=" ";
   if((id3Artist==null)||(id3Artist==""))id3Artist=" ";
   if((id3Album==null)||(id3Album==""))id3Album=" ";
   if((id3Year==null)||(id3Year==""))id3Year=" ";
   if((id3Genre==null)||(id3Genre==""))id3Genre=" ";
   if((id3Performer==null)||(id3Performer==""))id3Performer=" ";

   // These are ID3v2 frame IDs: TIT2 title, TCOM composer, TALB album, TDRC recording time, TCON
   // genre and TPE1 lead performer; each value is escaped and wrapped in quotes.
   string id3Tag=" -metadata TIT2=\""+EscapeArgument(id3Title)+"\"";
   id3Tag+=" -metadata TCOM=\""+EscapeArgument(id3Artist)+"\"";
   id3Tag+=" -metadata TALB=\""+EscapeArgument(id3Album)+"\"";
   id3Tag+=" -metadata TDRC=\""+EscapeArgument(id3Year)+"\"";
   id3Tag+=" -metadata TCON=\""+EscapeArgument(id3Genre)+"\"";
   id3Tag+=" -metadata TPE1=\""+EscapeArgument(id3Performer)+"\"";

   if(CreateSilence1ChWave(absPath+"tmp1.wav",milliSecLen,ref errStr))
   {
    if(CreateLtc1ChWave(absPath+"tmp2.wav",milliSecSectionStartTime,milliSecLen,fps,false,ref ltcRemoveSamples,ref errStr))
    {
     ret=Merge1ChWaves(absPath+"tmp1.wav",absPath+"tmp2.wav",absPath+"track"+nTrack.ToString("000")+".wav",ltcRemoveSamples,rightSmpteTrack,ref errStr);
     System.IO.File.Delete(absPath+"tmp1.wav");
     System.IO.File.Delete(absPath+"tmp2.wav");

     if(ret)
     {
      using(frmProgress progress=new frmProgress())
      {
       progress.SetCaption("mp3 compression...");
       progress.SetMin(0);
       progress.SetMax(100);
       progress.SetCur(0);
       progress.Show();
       endConvFlag=false;
       SourceTime=0;
       ConversionTime=0;

       // The handlers fill SourceTime and ConversionTime and set endConvFlag, which the loop below
       // waits on.
       ConvManager.OnConverterOutput+=new evneNia.ConversionManager.ConversionOutputDetectedHandler(ConvManager_OnConverterOutput);
       ConvManager.OnConversionCompleted+=new evneNia.ConversionManager.ConversionEventHandler(ConvManager_OnConversionCompleted);
       // maxCompression picks 32 kbit/s, otherwise 320 kbit/s, both through the libmp3lame
       // encoder.
       if(maxCompression)
       {
        ConvManager.ConvertAsync(absPath+"track"+nTrack.ToString("000")+".wav",absPath+"track"+nTrack.ToString("000")+".mp3","-acodec libmp3lame -ab 32k"+id3Tag);
       }
       else
       {//max quality
        ConvManager.ConvertAsync(absPath+"track"+nTrack.ToString("000")+".wav",absPath+"track"+nTrack.ToString("000")+".mp3","-acodec libmp3lame -ab 320k"+id3Tag);
       }
       // Blocks here until the completion event fires; progress is ConversionTime over SourceTime,
       // so 50000 of 200000 ms shows 25.
       while(!(endConvFlag==true))
	       {
		if(SourceTime!=0){progress.SetCur((int)((ConversionTime*100)/SourceTime));}
	       }//while
       progress.SetCur(100);
      }//using progress

      // The WAV is only an intermediate for this method, so it goes as soon as the encode ends.
      System.IO.File.Delete(absPath+"track"+nTrack.ToString("000")+".wav");//delete uncompressed file
     }//bool ret

     if(ret==false)
     {
      System.IO.File.Delete(absPath+"track"+nTrack.ToString("000")+".wav");//delete uncompressed file
     }

     // ret comes from the merge alone; the encode step leaves it unchanged.
     return ret;

    }//createltc
    else
    {
     System.IO.File.Delete(absPath+"tmp1.wav");
     System.IO.File.Delete(absPath+"tmp2.wav");
     return false;
    }

   }
   else
   {
    System.IO.File.Delete(absPath+"tmp1.wav");
    return false;
   }
  }//try
  catch(Exception e)
  {errStr=e.Message;
   return false;
  }
 }

 /// <summary>
 /// Turns a user's WAV or MP3 into a compressed timecode track. The audio is first turned into a
 /// WAV in absPath, optionally padded with start and end silence, and mixed down to mono. It is
 /// then merged with a timecode track of matching length and encoded to trackNNN.mp3.
 /// </summary>
 public bool WriteCalnerenCompressedTrack(string mediaFile,string absPath,byte nTrack,byte fps,bool rightSmpteTrack,bool advancedMonoConversion,bool maxCompression
 ,uint milliSecSectionStartTime,uint milliSecStartSilence,uint milliSecEndSilence,string id3Title,string id3Artist
 ,string id3Album,string id3Year,string id3Genre,string id3Performer,ref string errStr)
 {
  try
  {
   bool ret=false;
   bool decreaseSrcTrack=false;
   bool monoConvRes=false;
   byte ltcRemoveSamples=0;
   uint totalMilliseconds=0;
   string mp3addSilence="";

   errStr="";

   if(!System.IO.File.Exists(mediaFile)){throw new Exception("missing media file!");}
   System.IO.FileInfo fi=new System.IO.FileInfo(mediaFile);

   // Both accepted extensions have four characters, which is why later names drop the last four
   // characters of fi.Name to get the base name.
   if((!(fi.Extension.ToUpper().Equals(".WAV"))) && (!(fi.Extension.ToUpper().Equals(".MP3")))){throw new Exception("bad media file format!");}
   if(nTrack==0){throw new Exception("invalid track number!");}

   switch(fps)
   {
   case 25:
    break;
   case 30:
    break;
   default:
    throw new Exception("invalid fps!");
   }

   if(milliSecSectionStartTime>86399000){throw new Exception("start section time overflow!");}
   if(!System.IO.Directory.Exists(absPath)){throw new Exception("out directory not found!");}

   if((id3Title==null)||(id3Title==""))id3Title=" ";
   if((id3Artist==null)||(id3Artist==""))id3Artist=" ";
   if((id3Album==null)||(id3Album==""))id3Album=" ";
   if((id3Year==null)||(id3Year==""))id3Year=" ";
   if((id3Genre==null)||(id3Genre==""))id3Genre=" ";
   if((id3Performer==null)||(id3Performer==""))id3Performer=" ";


   ConvManager.OnConverterOutput+=new evneNia.ConversionManager.ConversionOutputDetectedHandler(ConvManager_OnConverterOutput);
   ConvManager.OnConversionCompleted+=new evneNia.ConversionManager.ConversionEventHandler(ConvManager_OnConversionCompleted);

   // An MP3 is decoded by the converter into absPath+base+".wav" as 2-channel, 44.1 kHz audio.
   if(fi.Extension.ToUpper().Equals(".MP3"))
   {
    using(frmProgress progress=new frmProgress())
    {
     endConvFlag=false;
     SourceTime=0;
     ConversionTime=0;
     ConvManager.ConvertAsync(mediaFile,absPath+fi.Name.Substring(0,fi.Name.Length-4)+".wav","-ac 2 -ar 44100 -ab 1411k ");
     progress.SetCaption("mp3 decompression...");
     progress.SetMin(0);
     progress.SetMax(100);
     progress.SetCur(0);
     progress.Show();
     while(!(endConvFlag==true))
	   {
	    if(SourceTime!=0){progress.SetCur((int)((ConversionTime*100)/SourceTime));}
	   }//while
     progress.SetCur(100);
    }

    // Set in both branches, so the working WAV in absPath is always deleted once it's no longer
    // needed.
    decreaseSrcTrack=true;
   }
   else
   {
    //check name
    if(mediaFile.ToUpper().Equals(absPath.ToUpper()+fi.Name.Substring(0,fi.Name.Length-4).ToUpper()+".WAV"))
    {
     //cannote overwrite destination track if source and dest
     //files have the same name and the same path
     throw new Exception("source file name and destination file name is the same !");
    }

    // File.Copy without the overwrite flag throws if the destination already exists, and the catch
    // returns that message.
    System.IO.File.Copy(mediaFile,absPath+fi.Name.Substring(0,fi.Name.Length-4)+".wav");

    decreaseSrcTrack=true;
   }

   // With no padding, the working WAV itself feeds the mono step.
   if((milliSecStartSilence==0) && (milliSecEndSilence==0))
   {
    mp3addSilence=absPath+fi.Name.Substring(0,fi.Name.Length-4)+".wav";
   }
   else
   {
    // Padding goes to a second file, base+"_.wav", written in the same format as the working WAV.
    mp3addSilence=absPath+fi.Name.Substring(0,fi.Name.Length-4)+"_.wav";
    System.IO.File.Delete(mp3addSilence);

    using(frmProgress progress=new frmProgress())
    {
     using(PyroMediaWaveStream.WaveStreamReader waveReader=new PyroMediaWaveStream.WaveStreamReader(absPath+fi.Name.Substring(0,fi.Name.Length-4)+".wav"))
     {
      using(PyroMediaWaveStream.WaveStreamWriter waveWriter=new PyroMediaWaveStream.WaveStreamWriter(mp3addSilence,waveReader.SamplingFrequency,waveReader.Channels,waveReader.BitsPerSample))
      {
       uint cicle;
       uint len;
       short[] buf=new short[blockSamples*2];


       if(milliSecStartSilence!=0)
       {
        for(cicle=0;cicle<(blockSamples*2);cicle++){buf[cicle]=0;}
        // Silence is rounded up to whole frames as in CreateSilence1ChWave; each frame is two zero
        // shorts, so a full block writes 128 shorts.
        len=(uint)Math.Truncate(milliSecStartSilence*44.1);
        if(((float)(milliSecStartSilence*44.1)%1)>0){len++;}//next entire sample

        progress.SetCaption("adding start silence...");
        progress.SetMin(0);
        progress.SetMax(100);
        progress.SetCur(0);
        progress.Show();

        for(cicle=0;cicle++<(len/blockSamples);)
        {
         waveWriter.Write(buf,0,blockSamples*2);
         progress.SetCur((int)((cicle*100)/(len/blockSamples)));
        }
        if((len%blockSamples)>0)
        {
         waveWriter.Write(buf,0,(int)(len%blockSamples)*2);
        }
        progress.Hide();
       }

       //16 bit PCM stereo...(SHORT SAMPLE=2 BYTES) 1 SAMPLE=1 shorts
       //samples num*16/8=word of samples total 
       len=(uint)(waveReader.Length/4);//len in samples
       progress.SetCaption("adding media track...");
       progress.SetMin(0);
       progress.SetMax(100);
       progress.SetCur(0);
       progress.Show();

       // Copies the media 64 frames at a time; the frame count is Length/4, for two channels of 2
       // bytes.
       for(cicle=0;cicle++<(len/blockSamples);)
       {
        waveReader.Read(buf,0,blockSamples*2);
        waveWriter.Write(buf,0,blockSamples*2);
        progress.SetCur((int)((cicle*100)/(len/blockSamples)));
       }
       if((len%blockSamples)>0)
       {
        waveReader.Read(buf,0,(int)(len%blockSamples)*2);
        waveWriter.Write(buf,0,(int)(len%blockSamples)*2);
       }
       progress.Hide();
       if(milliSecEndSilence!=0)
       {
        for(cicle=0;cicle<(blockSamples*2);cicle++){buf[cicle]=0;}
        len=(uint)Math.Truncate(milliSecEndSilence*44.1);
        if(((float)(milliSecEndSilence*44.1)%1)>0){len++;}//next entire sample

        progress.SetCaption("adding end silence...");
        progress.SetMin(0);
        progress.SetMax(100);
        progress.SetCur(0);
        progress.Show();

        for(cicle=0;cicle++<(len/blockSamples);)
        {
         waveWriter.Write(buf,0,blockSamples*2);
         progress.SetCur((int)((cicle*100)/(len/blockSamples)));
        }
        if((len%blockSamples)>0)
        {
         waveWriter.Write(buf,0,(int)((len%blockSamples)*2));
        }
        progress.Hide();
       }

       waveReader.Dispose();
       waveWriter.Dispose();
      }
     }
    }//using progress

    // The padded file now holds everything, so the unpadded working copy is removed.
    if(decreaseSrcTrack){System.IO.File.Delete(absPath+fi.Name.Substring(0,fi.Name.Length-4)+".wav");}
    decreaseSrcTrack=true;
   }

   // Clears leftover temporaries from earlier runs before they are recreated below.
   System.IO.File.Delete(absPath+"tmp1.wav");
   System.IO.File.Delete(absPath+"tmp2.wav");

   using(PyroMediaWaveStream.WaveStreamReader waveReader=new PyroMediaWaveStream.WaveStreamReader(mp3addSilence))
   {

    // The file that feeds the mono step must be stereo 16-bit 44.1 kHz, because the timecode
    // length and the merge rely on that format.
    if(!(waveReader.Channels==2 && waveReader.BitsPerSample==16 && waveReader.SamplingFrequency==44100))
    {//if mp3 decompression not completed i imposible remove ltc
     throw new Exception("mp3 decompression faliure!");
    }
    // Frames are turned to whole milliseconds: 44100 frames give 1000 ms, and fewer than 45 frames
    // give 0, which is rejected below.
    totalMilliseconds=(uint)((float)(waveReader.Length/4)/44.1);
   }

   //avoid empty media...
   if(totalMilliseconds==0)
   {//create ltc imposible without time!
    throw new Exception("zero time track!");
   }
   // The timecode for the full length must end by 23:59:59, like the limit on the start.
   if((milliSecSectionStartTime+totalMilliseconds)>86399000)
   {
    throw new Exception("i cant't create all timecodes,time overflow!");
   }

   // advancedMonoConversion picks monoConverter.Convert, otherwise fastMonoConversion; either one
   // writes tmp1.wav.
   using(PyroMonoConverter.monoConverter monoConv=new PyroMonoConverter.monoConverter())
   {
    if(advancedMonoConversion)
    {
     monoConvRes=monoConv.Convert(mp3addSilence,absPath+"tmp1.wav");
    }
    else
    {
     monoConvRes=fastMonoConversion(mp3addSilence,absPath+"tmp1.wav",ref errStr);
    }

    if(monoConvRes)
    {
     // Once tmp1.wav exists the stereo source is no longer needed.
     if(decreaseSrcTrack)
     {
      System.IO.File.Delete(mp3addSilence);
     }
     // The timecode is made exactly as long as the measured media, so both merge inputs match.
     if(CreateLtc1ChWave(absPath+"tmp2.wav",milliSecSectionStartTime,totalMilliseconds,fps,false,ref ltcRemoveSamples,ref errStr))
     {
      ret=Merge1ChWaves(absPath+"tmp1.wav",absPath+"tmp2.wav",absPath+"track"+nTrack.ToString("000")+".wav",ltcRemoveSamples,rightSmpteTrack,ref errStr);
      System.IO.File.Delete(absPath+"tmp1.wav");
      System.IO.File.Delete(absPath+"tmp2.wav");

      if(ret)
      {
       using(frmProgress progress=new frmProgress())
       {
        progress.SetCaption("mp3 compression...");
        progress.SetMin(0);
        progress.SetMax(100);
        progress.SetCur(0);
        progress.Show();
        endConvFlag=false;
        SourceTime=0;
        ConversionTime=0;

        // Same tag escaping and space placeholders as in WriteEmptyCalnerenCompressedTrack.
        string id3Tag=" -metadata TIT2=\""+EscapeArgument(id3Title)+"\"";
        id3Tag+=" -metadata TCOM=\""+EscapeArgument(id3Artist)+"\"";
        id3Tag+=" -metadata TALB=\""+EscapeArgument(id3Album)+"\"";
        id3Tag+=" -metadata TDRC=\""+EscapeArgument(id3Year)+"\"";
        id3Tag+=" -metadata TCON=\""+EscapeArgument(id3Genre)+"\"";
        id3Tag+=" -metadata TPE1=\""+EscapeArgument(id3Performer)+"\"";

        if(maxCompression)
        {
         ConvManager.ConvertAsync(absPath+"track"+nTrack.ToString("000")+".wav",absPath+"track"+nTrack.ToString("000")+".mp3","-acodec libmp3lame -ab 32k"+id3Tag);
        }
        else
        {//max quality
         ConvManager.ConvertAsync(absPath+"track"+nTrack.ToString("000")+".wav",absPath+"track"+nTrack.ToString("000")+".mp3","-acodec libmp3lame -ab 320k"+id3Tag);
        }

        while(!(endConvFlag==true))
	          {
           if(SourceTime!=0){progress.SetCur((int)((ConversionTime*100)/SourceTime));}
	          }//while
        progress.SetCur(100);
       }//using progress
      }

      // The WAV is deleted whether or not the merge succeeded, so only the MP3 can remain.
      System.IO.File.Delete(absPath+"track"+nTrack.ToString("000")+".wav");

      return ret;

     }//createltc
     else
     {
      System.IO.File.Delete(absPath+"tmp1.wav");
      System.IO.File.Delete(absPath+"tmp2.wav");
      return false;
     }
    }
    else
    {
     System.IO.File.Delete(absPath+"tmp1.wav");
     if(decreaseSrcTrack)
     {
      System.IO.File.Delete(mp3addSilence);
     }

     return false;
    }
   }

  }
  catch(Exception e)
  {errStr=e.Message;
   return false;}
 }

 /// <summary>
 /// Does the same preparation as WriteCalnerenCompressedTrack, without padding differences, but
 /// stops at the merge and keeps absPath+"trackNNN.wav" as the result.
 /// </summary>
 public bool WriteCalnerenUncompressedTrack(string mediaFile,string absPath,byte nTrack,byte fps,bool rightSmpteTrack,bool advancedMonoConversion
 ,uint milliSecSectionStartTime,uint milliSecStartSilence,uint milliSecEndSilence,ref string errStr)
 {
  try
  {
   bool ret=false;
   bool decreaseSrcTrack=false;
   bool monoConvRes=false;
   byte ltcRemoveSamples=0;
   uint totalMilliseconds=0;
   string mp3addSilence="";

   errStr="";

   if(!System.IO.File.Exists(mediaFile)){throw new Exception("missing media file!");}
   System.IO.FileInfo fi=new System.IO.FileInfo(mediaFile);

   if((!(fi.Extension.ToUpper().Equals(".WAV"))) && (!(fi.Extension.ToUpper().Equals(".MP3")))){throw new Exception("bad media file format!");}
   if(nTrack==0){throw new Exception("invalid track number!");}

   switch(fps)
   {
   case 25:
    break;
   case 30:
    break;
   default:
    throw new Exception("invalid fps!");
   }

   if(milliSecSectionStartTime>86399000){throw new Exception("start section time overflow!");}
   if(!System.IO.Directory.Exists(absPath)){throw new Exception("out directory not found!");}


   ConvManager.OnConverterOutput+=new evneNia.ConversionManager.ConversionOutputDetectedHandler(ConvManager_OnConverterOutput);
   ConvManager.OnConversionCompleted+=new evneNia.ConversionManager.ConversionEventHandler(ConvManager_OnConversionCompleted);

   if(fi.Extension.ToUpper().Equals(".MP3"))
   {
    using(frmProgress progress=new frmProgress())
    {
     endConvFlag=false;
     SourceTime=0;
     ConversionTime=0;
     ConvManager.ConvertAsync(mediaFile,absPath+fi.Name.Substring(0,fi.Name.Length-4)+".wav","-ac 2 -ar 44100 -ab 1411k ");
     progress.SetCaption("mp3 decompression...");
     progress.SetMin(0);
     progress.SetMax(100);
     progress.SetCur(0);
     progress.Show();
     while(!(endConvFlag==true))
	   {
	    if(SourceTime!=0){progress.SetCur((int)((ConversionTime*100)/SourceTime));}
	   }//while
     progress.SetCur(100);
    }

    decreaseSrcTrack=true;
   }
   else
   {
    //check name
    if(mediaFile.ToUpper().Equals(absPath.ToUpper()+fi.Name.Substring(0,fi.Name.Length-4).ToUpper()+".WAV"))
    {
     //cannote overwrite destination track if source and dest
     //files have the same name and the same path
     throw new Exception("source file name and destination file name is the same !");
    }

    System.IO.File.Copy(mediaFile,absPath+fi.Name.Substring(0,fi.Name.Length-4)+".wav");

    decreaseSrcTrack=true;
   }

   // Padding, working-copy cleanup and format checks follow the same steps and file names as in
   // WriteCalnerenCompressedTrack.
   if((milliSecStartSilence==0) && (milliSecEndSilence==0))
   {
    mp3addSilence=absPath+fi.Name.Substring(0,fi.Name.Length-4)+".wav";
   }
   else
   {
    mp3addSilence=absPath+fi.Name.Substring(0,fi.Name.Length-4)+"_.wav";
    System.IO.File.Delete(mp3addSilence);

    using(frmProgress progress=new frmProgress())
    {
     using(PyroMediaWaveStream.WaveStreamReader waveReader=new PyroMediaWaveStream.WaveStreamReader(absPath+fi.Name.Substring(0,fi.Name.Length-4)+".wav"))
     {
      using(PyroMediaWaveStream.WaveStreamWriter waveWriter=new PyroMediaWaveStream.WaveStreamWriter(mp3addSilence,waveReader.SamplingFrequency,waveReader.Channels,waveReader.BitsPerSample))
      {
       uint cicle;
       uint len;
       short[] buf=new short[blockSamples*2];


       if(milliSecStartSilence!=0)
       {
        for(cicle=0;cicle<(blockSamples*2);cicle++){buf[cicle]=0;}
        len=(uint)Math.Truncate(milliSecStartSilence*44.1);
        if(((float)(milliSecStartSilence*44.1)%1)>0){len++;}//next entire sample

        progress.SetCaption("adding start silence...");
        progress.SetMin(0);
        progress.SetMax(100);
        progress.SetCur(0);
        progress.Show();

        for(cicle=0;cicle++<(len/blockSamples);)
        {
         waveWriter.Write(buf,0,blockSamples*2);
         progress.SetCur((int)((cicle*100)/(len/blockSamples)));
        }
        if((len%blockSamples)>0)
        {
         waveWriter.Write(buf,0,(int)(len%blockSamples)*2);
        }
        progress.Hide();
       }

       //16 bit PCM stereo...(SHORT SAMPLE=2 BYTES) 1 SAMPLE=1 shorts
       //samples num*16/8=word of samples total 
       len=(uint)(waveReader.Length/4);//len in samples
       progress.SetCaption("adding media track...");
       progress.SetMin(0);
       progress.SetMax(100);
       progress.SetCur(0);
       progress.Show();

       for(cicle=0;cicle++<(len/blockSamples);)
       {
        waveReader.Read(buf,0,blockSamples*2);
        waveWriter.Write(buf,0,blockSamples*2);
        progress.SetCur((int)((cicle*100)/(len/blockSamples)));
       }
       if((len%blockSamples)>0)
       {
        waveReader.Read(buf,0,(int)(len%blockSamples)*2);
        waveWriter.Write(buf,0,(int)(len%blockSamples)*2);
       }
       progress.Hide();
       if(milliSecEndSilence!=0)
       {
        for(cicle=0;cicle<(blockSamples*2);cicle++){buf[cicle]=0;}
        len=(uint)Math.Truncate(milliSecEndSilence*44.1);
        if(((float)(milliSecEndSilence*44.1)%1)>0){len++;}//next entire sample

        progress.SetCaption("adding end silence...");
        progress.SetMin(0);
        progress.SetMax(100);
        progress.SetCur(0);
        progress.Show();

        for(cicle=0;cicle++<(len/blockSamples);)
        {
         waveWriter.Write(buf,0,blockSamples*2);
         progress.SetCur((int)((cicle*100)/(len/blockSamples)));
        }
        if((len%blockSamples)>0)
        {
         waveWriter.Write(buf,0,(int)((len%blockSamples)*2));
        }
        progress.Hide();
       }

       waveReader.Dispose();
       waveWriter.Dispose();
      }

     }//using waveReader

    }//using progress

    if(decreaseSrcTrack){System.IO.File.Delete(absPath+fi.Name.Substring(0,fi.Name.Length-4)+".wav");}
    decreaseSrcTrack=true;

   }

   System.IO.File.Delete(absPath+"tmp1.wav");
   System.IO.File.Delete(absPath+"tmp2.wav");

   using(PyroMediaWaveStream.WaveStreamReader waveReader=new PyroMediaWaveStream.WaveStreamReader(mp3addSilence))
   {

    if(!(waveReader.Channels==2 && waveReader.BitsPerSample==16 && waveReader.SamplingFrequency==44100))
    {//if mp3 decompression not completed i imposible remove ltc
     throw new Exception("mp3 decompression faliure!");
    }
    // Whole milliseconds from frames, as in the compressed variant; this sets the length of the
    // timecode track.
    totalMilliseconds=(uint)((float)(waveReader.Length/4)/44.1);
   }

   //avoid empty media...
   if(totalMilliseconds==0)
   {//create ltc imposible without time!
    throw new Exception("zero time track!");
   }
   if((milliSecSectionStartTime+totalMilliseconds)>86399000)
   {
    throw new Exception("i cant't create all timecodes,time overflow!");
   }

   using(PyroMonoConverter.monoConverter monoConv=new PyroMonoConverter.monoConverter())
   {
    if(advancedMonoConversion)
    {
     monoConvRes=monoConv.Convert(mp3addSilence,absPath+"tmp1.wav");
    }
    else
    {
     monoConvRes=fastMonoConversion(mp3addSilence,absPath+"tmp1.wav",ref errStr);
    }

    if(monoConvRes)
    {
     if(decreaseSrcTrack)
     {
      System.IO.File.Delete(mp3addSilence);
     }
     if(CreateLtc1ChWave(absPath+"tmp2.wav",milliSecSectionStartTime,totalMilliseconds,fps,false,ref ltcRemoveSamples,ref errStr))
     {
      ret=Merge1ChWaves(absPath+"tmp1.wav",absPath+"tmp2.wav",absPath+"track"+nTrack.ToString("000")+".wav",ltcRemoveSamples,rightSmpteTrack,ref errStr);
      System.IO.File.Delete(absPath+"tmp1.wav");
      System.IO.File.Delete(absPath+"tmp2.wav");

      // On success the merged WAV is the output and is kept; on failure it is deleted.
      if(ret==false)
      {
       System.IO.File.Delete(absPath+"track"+nTrack.ToString("000")+".wav");
      }

      return ret;

     }//createltc
     else
     {
      System.IO.File.Delete(absPath+"tmp1.wav");
      System.IO.File.Delete(absPath+"tmp2.wav");
      return false;
     }
    }
    else
    {
     System.IO.File.Delete(absPath+"tmp1.wav");
     if(decreaseSrcTrack)
     {
      System.IO.File.Delete(mp3addSilence);
     }

     return false;
    }
   }
  }
  catch(Exception e)
  {errStr=e.Message;
   return false;}
 }

 /// <summary>
 /// Writes a stereo 16-bit 44.1 kHz file of zeros named trackNNN.wav, with no timecode channel.
 /// </summary>
 public bool WriteStereoSilenceTrack(string absPath,byte nTrack,uint milliSecTime,ref string errStr)
 {
  // A zero length returns false before the try, so errStr is left as the caller passed it.
  if(milliSecTime==0){return false;}

  try
  {
   uint cicle;
   uint len;
   string trackName="";
   short[] buf=new short[blockSamples*2];

   trackName=absPath+"track"+nTrack.ToString("000")+".wav";

   using(frmProgress progress=new frmProgress())
   {
    progress.SetCaption("creating silence stereo track...");
    progress.SetMin(0);
    progress.SetMax(100);
    progress.SetCur(0);
    progress.Show();

    using(PyroMediaWaveStream.WaveStreamWriter waveWriter=new PyroMediaWaveStream.WaveStreamWriter(trackName,44100,2,16))
    {

    for(cicle=0;cicle<(blockSamples*2);cicle++){buf[cicle]=0;}

    // Frames are rounded up as elsewhere: 10 ms gives 441 frames, which is 6 blocks of 128 zero
    // shorts and a 57-frame tail of 114 shorts.
    len=(uint)Math.Truncate(milliSecTime*44.1);
    if(((float)(milliSecTime*44.1)%1)>0){len++;}//next entire sample

    for(cicle=0;cicle++<(len/blockSamples);)
    {waveWriter.Write(buf,0,blockSamples*2);
     progress.SetCur((int)((cicle*100)/(len/blockSamples)));
    }
    if((len%blockSamples)>0)
    {
     waveWriter.Write(buf,0,(int)(len%blockSamples)*2);
    }
    progress.Hide();

    waveWriter.Dispose();
    }
   }
  }
  catch(Exception e)
  {errStr=e.Message;
   return false;
  }
  return true;

 }

 /// <summary>
 /// Parses converter console lines. "Duration: " gives the source length once, read as hh:mm:ss.ff,
 /// which is the 11 characters after the first colon. "time=" gives the elapsed time, also read as
 /// hh:mm:ss.ff, which ends where "bitrate" begins.
 /// </summary>
 private void ConvManager_OnConverterOutput(evneNia.Conversion conversion,string output)
 {
  // The time is read as hh:mm:ss.ff in the invariant culture; a value it can't read (N/A) is skipped.
  TimeSpan time;

  // Only the first "Duration" line after a reset is used, because SourceTime stays set until the
  // next conversion clears it.
  if(output.Contains("Duration: "))
  {
   if(SourceTime==0)
   {
    // Example: "Duration: 00:03:25.50," yields the text 00:03:25.50, which is 205500 ms.
    SourceTime=(uint)TimeSpan.Parse(output.Substring(output.IndexOf(':')+2,11)).TotalMilliseconds;
   }
  }
  else
  {
   if(output.Contains("time="))
   {
    // Progress lines are ignored until the length is known.
    if(SourceTime!=0)
    {
     // Example: "time=00:01:10.25 bitrate=..." gives 70250 ms; a value is kept only if its seconds
     // don't exceed SourceTime/1000 in integer division, which is 205 for 205500.
     if(TimeSpan.TryParse(output.Substring(output.IndexOf("time")+5,output.IndexOf("bitrate")-(output.IndexOf("time")+5)),System.Globalization.CultureInfo.InvariantCulture,out time)&&(time.TotalSeconds<=(SourceTime/1000)))
     {
      ConversionTime=(uint)time.TotalMilliseconds;
     }
    }
   }
  }

 }

 /// <summary>
 /// Ends the wait loop in the method that started the conversion.
 /// </summary>
 private void ConvManager_OnConversionCompleted(evneNia.Conversion conversion)
 {
  endConvFlag=true;
 }

 /// <summary>
 /// Does nothing; each method opens its own streams and forms in using blocks.
 /// </summary>
 public void Dispose()
 {
 }



}//class media





}//namespace
