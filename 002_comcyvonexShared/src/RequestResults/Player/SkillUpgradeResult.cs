using com.cyvonex.Shared.DTO.Player;

namespace com.cyvonex.Shared.RequestResults.Player
{
    /// <summary>
    /// The answer to upgrading a skill, with the price paid
    /// </summary>
    public class SkillUpgradeResult
    {
        public SkillDTO Skill { get; set; }
        public int CurrencyCode { get; set; }
        public int Amount { get; set; }
        public int StatusCode { get; set; }

        public SkillUpgradeResult(SkillDTO skill, int currencyCode, int amount, int statusCode)
        {
            Skill = skill;
            CurrencyCode = currencyCode;
            Amount = amount;
            StatusCode = statusCode;
        }
    }
}
