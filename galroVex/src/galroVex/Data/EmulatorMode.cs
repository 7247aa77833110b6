namespace galroVex.Data
{
   /// <summary>
   /// Order of the lstEmulator list: index 0 shares the datalog link, index 5 is Demon.
   /// </summary>
   enum EmulatorMode
   {
      galroVex_ISR,
      Ostrich_1_2,
      const_2,
      CobraRTP,
      DemonOLD,
      Demon,
      Cmd,
   }
}
