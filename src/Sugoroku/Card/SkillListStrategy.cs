/*
 * Receives the skill dictionary from the skill list request and stores it as SkillDictionary on
 * the CardApplicationContext found by name.
 */
using UnityEngine;
using System.Collections;

using Sugoroku.Api.Db.Master;
using Sugoroku.Api.Db.User;
using Sugoroku.Api.Skill;

namespace Sugoroku.Card
{
    public class SkillListStrategy : ISkillListStrategy
    {
        public void Execute(System.Collections.Generic.IDictionary<uint, SkillTableEntity> skillDictionary)
        {
            CardApplicationContext _context = GameObject.Find( "Card Application Context" ).GetComponent<CardApplicationContext>();
            _context.SkillDictionary = skillDictionary;
        }
    }
}
