namespace galroVex.Data
{
   /// <summary>
   /// Order of the lstEmulator list; index 5 is Demon.
   /// </summary>
   enum EmulatorMode
   {
      Ostrich_1_2,
      galroVex_ISR,
      const_2,
      CobraRTP,
      DemonOLD,
      Demon,
      Cmd,
   }
}
