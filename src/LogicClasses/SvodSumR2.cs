using InputClasses;

namespace LogicClasses
{
    /// <summary>
    /// Раздел 2, расчет налоговой базы и суммы налога по одному виду дохода
    /// </summary>
    public class SvodSumR2
    {
        public string VidDoh = "00";
        public decimal N1, N2, N3, N4, N5, N6, N61, N62, N63, N7, N8, N81, N9, N10, N12, N13, N14, N15, N16, N17;

        public void FakeList(int vid)
        {
            VidDoh = Common_Func.NumVidToStr(vid);
            N1 = 100; N3 = 100; N6 = 100; N61 = 100; N7 = 13;
        }

        public void FormSvodSumR2_First_7(SvodSum sv, TypeDeclEnum type) { }
        public void FormSvodSumR2_Second_7(Business bus) { }
        public void FormSvodSumR2_Second_10(SvodSum sv, decimal FixedPaymentSum) { }
        public void FormSvodSumR2_Second_16(SvodSum sv, decimal FixedPaymentSum) { }
        public void FormSvodSumR2_Second_25(SvodSum sv, bool isSimple) { }
        public void FormSvodSumR2_First_1(SvodSum sv) { }
        public void FormSvodSumR2_First_2(SvodSum sv) { }
        public void FormSvodSumR2_First_3(SvodSum sv) { }
        public void FormSvodSumR2_First_4(SvodSum sv) { }
        public void FormSvodSumR2_First_5(SvodSum sv) { }
        public void FormSvodSumR2_First_6(SvodSum sv) { }
        public void FormSvodSumR2_First_8(SvodSum sv) { }
        public void FormSvodSumR2_First_9(SvodSum sv) { }
        public void FormSvodSumR2_First_10(SvodSum sv) { }
        public void FormSvodSumR2_First_11(SvodSum sv) { }
        public void FormSvodSumR2_First_12(SvodSum sv) { }
        public void FormSvodSumR2_First_13(SvodSum sv) { }
        public void FormSvodSumR2_First_14(SvodSum sv) { }
        public void FormSvodSumR2_First_15(SvodSum sv) { }
        public void FormSvodSumR2_First_16(SvodSum sv) { }
        public void FormSvodSumR2_First_17(SvodSum sv) { }
        public void FormSvodSumR2_First_18(SvodSum sv) { }
        public void FormSvodSumR2_First_19(SvodSum sv) { }
        public void FormSvodSumR2_First_20(SvodSum sv) { }
        public void FormSvodSumR2_First_21(SvodSum sv) { }
        public void FormSvodSumR2_First_22(SvodSum sv) { }
        public void FormSvodSumR2_First_23(SvodSum sv) { }
        public void FormSvodSumR2_First_24(SvodSum sv) { }
        public void FormSvodSumR2_First_25(SvodSum sv) { }
        public void FormSvodSumR2_Second_1(SvodSum sv) { }
        public void FormSvodSumR2_Second_2(SvodSum sv) { }
        public void FormSvodSumR2_Second_3(SvodSum sv) { }
        public void FormSvodSumR2_Second_4(SvodSum sv) { }
        public void FormSvodSumR2_Second_5(SvodSum sv) { }
        public void FormSvodSumR2_Second_6(SvodSum sv) { }
        public void FormSvodSumR2_Second_8(SvodSum sv) { }
        public void FormSvodSumR2_Second_9(SvodSum sv) { }
        public void FormSvodSumR2_Second_11(SvodSum sv) { }
        public void FormSvodSumR2_Second_12(SvodSum sv) { }
        public void FormSvodSumR2_Second_13(SvodSum sv) { }
        public void FormSvodSumR2_Second_14(SvodSum sv) { }
        public void FormSvodSumR2_Second_15(SvodSum sv) { }
        public void FormSvodSumR2_Second_17(SvodSum sv) { }
        public void FormSvodSumR2_Second_18(SvodSum sv) { }
        public void FormSvodSumR2_Second_19(SvodSum sv) { }
        public void FormSvodSumR2_Second_20(SvodSum sv) { }
        public void FormSvodSumR2_Second_21(SvodSum sv) { }
        public void FormSvodSumR2_Second_22(SvodSum sv) { }
        public void FormSvodSumR2_Second_23(SvodSum sv) { }
        public void FormSvodSumR2_Second_24(SvodSum sv) { }
    }
}
